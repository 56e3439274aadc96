/*
 * Exercises scripts directly, without a Player: components are added to new GameObjects and their
 * handlers are called. Output swaps Console.Out for a StringWriter around one action and returns
 * what was printed. The finally block puts back the previous writer even if the action throws.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The scripts that no scene of this game holds, on the engine stand-in.</summary>
public class ScriptTests
{
	static string Output(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	/// <summary>
	/// A square image of the given side, used as the analog pad's background or knob.
	/// </summary>
	static Image Picture(float size)
	{
		Image image = new GameObject().AddComponent<Image>();
		image.rectTransform.sizeDelta = new Vector2(size, size);
		return image;
	}

	[Fact]
	public void AnalogInputClampsToTheUnitCircleKeepsTheKnobInsideAndResetsOnRelease()
	{
		AnalogInput analog = new GameObject().AddComponent<AnalogInput>();
		analog.analogInputBackground = Picture(200);
		analog.analogInputKnob = Picture(50);

		// The background is 200 wide, so its radius is 100. A press at (50, 0) gives x = 0.5, and
		// Direction carries screen y in z.
		analog.OnPointerDown(new PointerEventData { position = new Vector2(50, 0) });
		Assert.True(analog.IsPointerDown());
		Assert.Equal(0.5f, analog.Direction().x, 4);
		Assert.Equal(0, analog.Direction().z, 4);

		// (300, 300) lies outside the circle, so it is clamped to length 1 with each part √0.5.
		// The knob travels at most (200 − 50) / 2 = 75, so its y is 75·√0.5.
		analog.OnDrag(new PointerEventData { position = new Vector2(300, 300) });
		Assert.Equal(1, analog.Direction().magnitude, 4);
		Assert.Equal(Math.Sqrt(0.5), analog.Direction().z, 4);
		Assert.Equal(75 * Math.Sqrt(0.5), analog.analogInputKnob.rectTransform.anchoredPosition.y, 3);

		// Releasing clears the pressed state, zeroes the direction and recentres the knob.
		analog.OnPointerUp(new PointerEventData());
		Assert.False(analog.IsPointerDown());
		Assert.Equal(0, analog.Direction().magnitude);
		Assert.Equal(Vector3.zero, analog.analogInputKnob.rectTransform.localPosition);
	}

	[Fact]
	public void GameTimeScalesUnscaledTimeAndANegativeScaleBreaks()
	{
		// One frame of 0.1 unscaled seconds. A scale of 2 gives deltaTime 0.2 and fixedDeltaTime
		// 0.04, twice 0.02.
		Engine.Frame(0.1f);
		GameTime time = new GameTime { timeScale = 2 };
		Assert.Equal(0.2f, time.deltaTime, 5);
		Assert.Equal(0.04f, time.fixedDeltaTime, 5);
		// A scale of zero is accepted. A negative scale calls Debug.Break.
		Assert.DoesNotContain("Break", Output(() => time.timeScale = 0));
		Assert.Contains("Debug.Break", Output(() => time.timeScale = -1));
	}

	[Fact]
	public void ShuffleGivesTheSameOrderForTheSameSeed()
	{
		// The same seed gives the same order. The result differs from the input but is still a
		// permutation of 0 to 19.
		int[] first = Shuffle.ShuffleArray(Enumerable.Range(0, 20).ToArray(), 7);
		Assert.Equal(first, Shuffle.ShuffleArray(Enumerable.Range(0, 20).ToArray(), 7));
		Assert.NotEqual(Enumerable.Range(0, 20), first);
		Assert.Equal(Enumerable.Range(0, 20), first.Order());
	}

	[Fact]
	public void SocialManagerUnlocksAndShowsAchievements()
	{
		// The local user signs in first, so the achievement report can succeed.
		Social.localUser.Authenticate(success => { });
		SocialManager social = new SocialManager();
		Assert.Contains("Reported achievement successfully", Output(() => social.UnlockAchievement("FIRST_SCAN", "g_first_scan")));
		Assert.Contains("FIRST_SCAN: 100%", Output(social.ShowAchievements));
	}
}
