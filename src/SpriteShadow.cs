/*
 * Each frame, keeps the assigned shadow under this object at height 0.1, matching its yaw.
 */
using UnityEngine;

public class SpriteShadow : MonoBehaviour {

    public Transform spriteShadow;




    void Start () {
		
	}
	

	void Update () {

        spriteShadow.position = new Vector3(this.transform.position.x, 0.1f, this.transform.position.z);
        // Pitch 90 tips the shadow onto the horizontal plane.
        spriteShadow.rotation = Quaternion.Euler(90, this.transform.eulerAngles.y, 0);

    }
}
