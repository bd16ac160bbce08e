/*
 * Runs the fade components on bare objects and checks alpha at chosen times. Time.timeScale is 0
 * and no scene exists, so each fade must advance on real time. Wait turns seconds into frames. The
 * final test builds a registered scene to check that FinishDialog loads its next level only after
 * Finished and a full click.
 */
using UnityEngine;
using Xunit;

public class FadeTests
{
	/// <summary>No scene at all, so nothing sets the time scale back: fades must run on real time.</summary>
	static GameObject Bare(string name)
	{
		Player.Reset();
		Time.timeScale = 0;
		return new GameObject(name);
	}

	/// <summary>
	/// Runs seconds / Player.Step frames, rounded up.
	/// </summary>
	static void Wait(float seconds) { for (int i = 0; i < seconds / Player.Step; i++) Player.Frame(); }

	[Fact]
	public void FadeGUIObjectAppearsAfterItsDelayToTheTopAndDisappearsWithItsCollider()
	{
		GameObject go = Bare("Object");
		Material mat = go.AddComponent<MeshRenderer>().material;
		Collider box = go.AddComponent<BoxCollider>();
		FadeGUIObject fade = go.AddComponent<FadeGUIObject>();
		// With a 0.5 s delay, alpha is still 0 at 0.45 s. It is 0.2 to 0.3 at 1.05 s and settles
		// at the top value of 0.5.
		fade.appearDelay = 0.5f;
		Player.Frame();
		// The collider stays off until Appear turns it on.
		Assert.False(box.enabled);
		go.SendMessage("Appear");
		Assert.True(box.enabled);
		Wait(0.45f);
		Assert.Equal(0, mat.color.a);
		Wait(0.6f);
		Assert.InRange(mat.color.a, 0.2f, 0.3f);
		Wait(1.5f);
		Assert.Equal(0.5f, mat.color.a);
		go.SendMessage("Disappear");
		Assert.False(box.enabled);
		Wait(1.5f);
		Assert.Equal(0, mat.color.a);
		go.SendMessage("AppearInstant");
		Assert.Equal(0.5f, mat.color.a);
	}

	[Fact]
	public void FadeGUITextureRepeatsBetweenItsBounds()
	{
		GameObject go = Bare("Texture");
		GUITexture gui = go.AddComponent<GUITexture>();
		FadeGUITexture fade = go.AddComponent<FadeGUITexture>();
		fade.repeating = true;
		// It repeats between 0.1 and 0.5: near the top at 0.85 s, near the bottom at 1.65 s and
		// rising again at 2.05 s.
		fade.bottomValue = 0.1f;
		Player.Frame();
		Assert.Equal(0, gui.color.a);
		go.SendMessage("Appear");
		Wait(0.85f);
		Assert.InRange(gui.color.a, 0.45f, 0.5f);
		Wait(0.8f);
		Assert.InRange(gui.color.a, 0.1f, 0.15f);
		Wait(0.4f);
		Assert.InRange(gui.color.a, 0.25f, 0.35f);
		go.SendMessage("AppearInstant");
		Assert.Equal(0.5f, gui.color.a);
	}

	[Fact]
	public void FadeGUITextFadesItsOwnTextAfterTheDisappearDelay()
	{
		GameObject go = Bare("Text");
		GUIText text = go.AddComponent<GUIText>();
		FadeGUIText fade = go.AddComponent<FadeGUIText>();
		GUIText other = new GameObject("Other").AddComponent<GUIText>();
		// Both texts share one font, which checks that the fade changes only its own text's
		// material.
		other.font = text.font;
		fade.startDisappear = false;
		// With a 1 s delay, alpha is still 1 at 0.9 s and about 0.5 at 1.5 s.
		fade.disappearDelay = 1;
		Player.Frame();
		Assert.Equal(1, text.material.color.a);
		go.SendMessage("Disappear");
		Wait(0.9f);
		Assert.Equal(1, text.material.color.a);
		Wait(0.6f);
		Assert.Equal(0.5f, text.material.color.a, 1);
		go.SendMessage("DisappearInstant");
		Assert.Equal(0, text.material.color.a);
		Assert.Equal(1, other.material.color.a);
	}

	[Fact]
	public void FadeTransformRepeatsItsCountThenStopsAtTheTop()
	{
		GameObject go = Bare("Transform");
		Material mat = go.AddComponent<MeshRenderer>().material;
		FadeTransform fade = go.AddComponent<FadeTransform>();
		fade.border = new GameObject("Border");
		Renderer border = fade.border.AddComponent<MeshRenderer>();
		Player.Frame();
		Assert.False(border.enabled);
		// With two repeats, alpha is near 0 at 2.1 s and settles at 0.5 by 4.6 s.
		go.SendMessage("AppearWithRepeat", 2);
		Wait(2.1f);
		Assert.Equal(0, mat.color.a, 1);
		Wait(2.5f);
		Assert.Equal(0.5f, mat.color.a);
		go.SendMessage("Disappear");
		Assert.False(border.enabled);
		Wait(1.2f);
		Assert.Equal(0, mat.color.a);
		// AppearInstant goes to full alpha 1 here, not 0.5, and turns the border back on.
		fade.AppearInstant();
		Assert.True(border.enabled);
		Assert.Equal(1, mat.color.a);
	}
}

public class FinishDialogTests
{
	[Fact]
	public void AfterFinishedAPressAndReleaseOnItsButtonLoadsTheNextLevel()
	{
		Game.Boot();
		// The Dialog scene is built in code when LoadLevel asks for it.
		Player.Register("Dialog", () =>
		{
			GameObject go = new GameObject("Dialog");
			go.transform.position = new Vector3(0.5f, 0.5f, 0);
			go.transform.localScale = new Vector3(0.5f, 0.2f, 1);
			FinishDialog dialog = go.AddComponent<FinishDialog>();
			dialog.pauseButton = go.AddComponent<GUITexture>();
			dialog.nextLevel = "Title";
			go.AddComponent<FadeGUITexture>();
		});
		Application.LoadLevel("Dialog");
		// A click before Finished changes nothing.
		Game.Do("wait 0.1", "click Dialog", "wait 0.1");
		Assert.Equal("Dialog", Game.Scene);
		GameObject.Find("Dialog").SendMessage("Finished");
		Game.Do("wait 1.2");
		Assert.Equal(0.5f, Game.Get<GUITexture>("Dialog").color.a, 1);
		// A press on the button with the release far away at (5, 5) does not count as a click.
		Game.Do("press Dialog", "release 5 5", "wait 0.1");
		Assert.Equal("Dialog", Game.Scene);
		Game.Do("click Dialog");
		Assert.Equal("Title", Game.Scene);
	}
}
