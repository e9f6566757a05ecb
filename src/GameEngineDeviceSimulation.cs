/*
 * Shows a device frame image and fills safe-area offsets for a chosen simulated device. Update
 * applies a change of deviceSimulation only when it differs from the last applied value, and the
 * safe-area values change only while playing. Awake destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

[Prefab("GameEngineDeviceSimulation")]
[ExecuteInEditMode]
public class GameEngineDeviceSimulation : GameEngineSingleton<GameEngineDeviceSimulation>
{
	public enum DeviceSimulation
	{
		None,
		iPhoneX
	}

	public Image[] images;

	[Header("iPhoneX")]
	public Image imageDeviceIPhoneX;
	public Rect safeAreaIPhoneX;

	[HideInInspector]
	public Vector2 safeAreaTopLeft;
	[HideInInspector]
	public Vector2 safeAreaBottomRight;

	public DeviceSimulation deviceSimulation;

	/// <summary>
	/// Starts at None, so a deviceSimulation left at None never triggers UpdateDeviceSimulation,
	/// and the images keep their scene state.
	/// </summary>
	private DeviceSimulation currentDeviceSimulation;

	public void Awake() {
		Destroy(gameObject);
	}

	private void UpdateDeviceSimulation() {
		// Every frame image is hidden first, so only the chosen device's image ends up visible.
		foreach(Image image in images) {
			image.gameObject.SetActive(false);
		}
		switch(deviceSimulation) {
		case DeviceSimulation.None:
			if(Application.isPlaying) {
				safeAreaTopLeft = Vector2.zero;
				safeAreaBottomRight = Vector2.zero;
			}
			break;
		case DeviceSimulation.iPhoneX:
			imageDeviceIPhoneX.gameObject.SetActive(true);
			if(Application.isPlaying) {
				safeAreaTopLeft = new Vector2(safeAreaIPhoneX.x, safeAreaIPhoneX.y);
				// The Rect's width and height are read as the bottom-right values, not as a size.
				safeAreaBottomRight = new Vector2(safeAreaIPhoneX.width, safeAreaIPhoneX.height);
			}
			break;
		}
		currentDeviceSimulation = deviceSimulation;
	}

	public void Update() {
		if(currentDeviceSimulation != deviceSimulation) {
			UpdateDeviceSimulation();
		}
	}
}
