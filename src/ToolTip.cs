/*
 * VR tooltip: hover and leave set a flag, Update fades the canvas group toward visible or hidden
 * at speedAnim per second, and Click fires ActionClick.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ToolTip : MonoBehaviour, VR_UI_interface {


	public CanvasGroup cg;
	private bool work = false;

	public UnityEvent ActionClick;

	public bool interactive = true;

	public float speedAnim = 2;
	private void Update()
	{
		// While not interactive, the fade freezes at its current alpha and hover changes are
		// ignored.
		if (!interactive)
			return;
		
		if (work && cg.alpha < 1)
			cg.alpha += Time.deltaTime * speedAnim;
		
		if (!work && cg.alpha > 0)
			cg.alpha -= Time.deltaTime * speedAnim;
	}


	#region VR_UI_interface implementation

	public bool Interactive
	{
		get
		{
			return interactive;
		} set
		{
			interactive = value;
		}
	}

	public void onHover()
	{
		if(interactive)
			work = true;
	}

	public void onLeave()
	{
		if(interactive)
			work = false;
	}

	public void Click()
	{
		ActionClick.Invoke();
	}

    public void UnClick()
    {
        
    }

	#endregion
}
