using UnityEngine;

/// <summary>
/// The gacha screen's pages: KJGachaController2 lays them out a page apart, off the screen to the
/// right; SetPanel slides the first one in, NextPanel the next one (after the last, the first
/// again), the page shown sliding out to the left.
/// </summary>
public class GachaInitializer : BaseInitializer
{
	KJGachaController2 controller;
	int current;

	public void SetPanel()
	{
		controller = FindObjectOfType<KJGachaController2>();
		current = 0;
		if (controller.GachaObjs.Count > 0)
		{
			FadeMove(controller.GachaObjs[current], DockType.Center);
		}
	}

	public void NextPanel()
	{
		if (controller.GachaObjs.Count < 2)
		{
			return;
		}
		FadeMove(controller.GachaObjs[current], DockType.OutsideLeft);
		current = (current + 1) % controller.GachaObjs.Count;
		GameObject next = controller.GachaObjs[current];
		Move(next, DockType.OutsideRight);
		FadeMove(next, DockType.Center);
	}
}
