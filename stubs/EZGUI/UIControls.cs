// Stand-in for the bought EZ GUI package: the buttons, list items and panels that the game's
// scripts use. A press and release on an enabled control's collider (ray from Camera.main) sends
// methodToInvoke to scriptWithMethodToInvoke's object, as EZ GUI's inspector sets it up.
using System.Collections;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool controlIsEnabled = true;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	bool pressed;

	bool UnderMouse()
	{
		RaycastHit hit;
		return Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.gameObject == gameObject;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
			pressed = controlIsEnabled && UnderMouse();
		if (Input.GetMouseButtonUp(0) && pressed)
		{
			pressed = false;
			if (controlIsEnabled && UnderMouse() && scriptWithMethodToInvoke != null)
				scriptWithMethodToInvoke.gameObject.SendMessage(methodToInvoke);
		}
	}
}

public class UIButton2 : UIButton { }

public class UIListItem : UIButton { }

public class UIPanel : MonoBehaviour { }

public enum MENU_DIRECTION { Forwards, Backwards, Auto, None }

/// <summary>Shows one child panel at a time.</summary>
public class UIPanelManager : MonoBehaviour
{
	public UIPanel initialPanel;
	UIPanel current;

	public IEnumerator Start()
	{
		foreach (UIPanel p in GetComponentsInChildren<UIPanel>())
			p.gameObject.SetActive(p == initialPanel);
		current = initialPanel;
		yield break;
	}

	public void BringIn(UIPanel panel, MENU_DIRECTION direction)
	{
		if (current != null && current != panel)
			current.gameObject.SetActive(false);
		panel.gameObject.SetActive(true);
		current = panel;
	}
}
