using UnityEngine;

/// <summary>
/// Attach this script to any object you want to anchor to a position within the panel.
/// This script was written specifically for use with the UIDraggablePanel.
/// </summary>

[AddComponentMenu("NGUI/UI/Anchor_InPanel")]
[ExecuteInEditMode]
public class UIAnchor_InPanel : UIAnchor
{
	public string authorTag = "Alex SampleXXXXXXXXXXXXXXXXXXXX";

	void Start ()
	{
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		// The half-pixel offset is only wanted on Windows players and the editor, and then only
		// below shader level 40.
		mNeedsHalfPixelOffset = (Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.WindowsWebPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor);

		if (mNeedsHalfPixelOffset) mNeedsHalfPixelOffset = (SystemInfo.graphicsShaderLevel < 40);

		// The camera is taken from a parent of this object, not found by layer.
		uiCamera = NGUITools.FindInParents<Camera>(gameObject);
		// Runs one anchor pass at start so the position is right before the first frame.
		Update();
	}
    /// <summary>
    /// Custom is a Custom interface when :GameConfiguration.UseCustomAnchorInNgui == true.
    /// </summary>
    void Update()
    {
        // Anchoring is done only when the custom anchor mode is on; otherwise this component
        // leaves the position alone.
        if (GameConfiguration.UseCustomAnchorInNgui)
        {
            MyUpdate();
        }
    }
}
