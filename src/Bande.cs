/*
 * Scrolls the texture offset of this object's shared material in steps. After a wait, it moves the
 * offset toward a target at 1/scrollTime units per second. On arrival, NextDirection picks a
 * random direction and the next target. Up and Down move by 0.5 vertically, and Left and Right by
 * 0.33, 0.66 or 0.99. Because sharedMaterial is edited, every renderer using that material scrolls
 * too.
 */
using UnityEngine;

public class Bande : MonoBehaviour
{
    public bool scroll;
    public Material material;
    public float timeBetweenScroll = 3;
    public float scrollTime = 1;

    public float offsetY = 0;
    public float offsetX = 0;
    public float targetX = 0;
    public float targetY = 0;

    public enum ScrollDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    public ScrollDirection scrollDirection;

    /// <summary>
    /// The first pause is 1 s; after each move Update resets it to 3 s.
    /// </summary>
    private float timeUntilScroll = 1;
    
    // Use this for initialization
    private void Start()
    {
        offsetY = 0.0f;
        offsetX = 0.0f;
        targetX = 0.0f;
        targetY = 0.0f;

        material = GetComponent<MeshRenderer>().sharedMaterial;
        scrollDirection = ScrollDirection.Down;

        // The first move scrolls down by 0.5.
        targetY = 0.5f;
    }

    public void NextDirection()
    {
        // Random.Range with ints excludes 4, so any of the four directions can come up.
        scrollDirection = (ScrollDirection) Random.Range(0, 4);
        
        switch (scrollDirection)
        {
            case ScrollDirection.Up:
                // Up and Down targets build on the previous target, which equals offsetY once it
                // is reached.
                targetY = targetY - 0.5f;
                break;
            case ScrollDirection.Down:
                targetY = targetY + 0.5f;
                break;
            case ScrollDirection.Left:
                targetX = offsetX + Random.Range(1, 4) * 0.33f;
                break;
            case ScrollDirection.Right:
                targetX = offsetX - Random.Range(1, 4) * 0.33f;
                break;
            default:
                break;
        }

        // Stops scrolling, so Update waits again before the next move.
        scroll = false;
    }

    public void Update()
    {
        if (!scroll)
        {
            // The wait uses unscaled time while the scroll uses scaled time, so with a time scale
            // of zero the offset stays still after the wait.
            timeUntilScroll -= Time.unscaledDeltaTime;

            if (timeUntilScroll < 0)
            {
                timeUntilScroll = 3;

                scroll = true;
            }

            return;
        }

        switch (scrollDirection)
        {
            case ScrollDirection.Up:
                offsetY -= Time.deltaTime / scrollTime;
                // Clamping to exactly targetY makes the equality check below reliable; the other
                // cases rely on the same clamp.
                if (offsetY < targetY)
                {
                    offsetY = targetY;
                }
                
                material.mainTextureOffset = new Vector2(offsetX, offsetY);

                if (offsetY == targetY)
                {
                    NextDirection();
                }

                break;

            case ScrollDirection.Down:
                offsetY += Time.deltaTime / scrollTime;
                if (offsetY > targetY)
                {
                    offsetY = targetY;
                }
                
                material.mainTextureOffset = new Vector2(offsetX, offsetY);

                if (offsetY == targetY)
                {
                    NextDirection();
                }

                break;
            case ScrollDirection.Left:
                offsetX += Time.deltaTime / scrollTime;
                if (offsetX > targetX)
                {
                    offsetX = targetX;
                }
                
                material.mainTextureOffset = new Vector2(offsetX, offsetY);

                if (offsetX == targetX)
                {
                    NextDirection();
                }

                break;
            case ScrollDirection.Right:
                offsetX -= Time.deltaTime / scrollTime;
                if (offsetX < targetX)
                {
                    offsetX = targetX;
                }
                material.mainTextureOffset = new Vector2(offsetX, offsetY);

                if (offsetX == targetX)
                {
                    NextDirection();
                }

                break;
            default:
                break;
        }
    }
}
