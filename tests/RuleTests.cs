// The rules the jobs rest on: ticket matching, scoring, ingredient order, the score's format, and the strike that
// serving ignores.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
	// Two tickets, Tomato + Rice then Tomato + Rice + Fish; the ingredients are on the catapult unless said otherwise.
	// A ticket is near with up to two failures (an ingredient it does not want, or one it lacks).
	[Theory]
	[InlineData("Tomato Rice", true, 1, true)]
	[InlineData("Tomato Rice Fish", true, 2, true)] // a later perfect ticket beats an earlier near one
	[InlineData("Tomato Rice Okra", true, 1, false)] // of two near tickets, the one with fewer failures
	[InlineData("Tomato Okra", true, 1, false)]     // one unwanted, one missing
	[InlineData("Rice Rice", true, 1, false)]       // a duplicate fills no second slot
	[InlineData("Tomato Rice", false, 1, false)]    // still on the conveyor: not counted
	[InlineData("Okra", true, 0, false)]            // too far from both
	public void FindBestMatchingTicket_PerfectNearOrTooFar(string types, bool onFlinger, int expected, bool perfect)
	{
		Run("wait 0.1");
		TicketManager.Instance.SpawnTicket();
		TicketManager.Instance.SpawnTicket();
		Ticket[] tickets = UnityEngine.Object.FindObjectsOfType<Ticket>();
		tickets[0].IngredientTypes = new[] { IngredientType.Tomato, IngredientType.Rice };
		tickets[1].IngredientTypes = new[] { IngredientType.Tomato, IngredientType.Rice, IngredientType.Fish };
		var ingredients = types.Split(' ').Select(t =>
		{
			GameObject go = new GameObject("Ingredient");
			go.AddComponent<tk2dSprite>();
			Ingredient ingredient = go.AddComponent<Ingredient>().Init(Enum.Parse<IngredientType>(t));
			ingredient.Status = onFlinger ? IngredientStatus.OnFlinger : IngredientStatus.OnConveyor;
			return ingredient;
		}).ToList();

		bool found = TicketManager.Instance.FindBestMatchingTicket(ingredients, out Ticket ticket, out bool isPerfect);
		Assert.Equal(expected > 0, found);
		Assert.Same(expected > 0 ? tickets[expected - 1] : null, ticket);
		Assert.Equal(perfect, isPerfect);
	}

	// A 2 "$" ticket of 20 s, late from 15 s.
	[Theory]
	[InlineData(10, true, 200, CustomerEmotion.Happy)]
	[InlineData(15, true, 200, CustomerEmotion.Happy)]  // late only after lateTime
	[InlineData(10, false, 100, CustomerEmotion.Upset)]
	[InlineData(16, true, 100, CustomerEmotion.Upset)]
	[InlineData(20, true, 100, CustomerEmotion.Upset)]  // still in time at destroyTime
	[InlineData(16, false, 0, CustomerEmotion.Angry)]
	[InlineData(21, true, 0, CustomerEmotion.Angry)]
	public void GetScorePerCompletedTicket_ByTimeAndMatch(float now, bool perfect, int score, CustomerEmotion emotion)
	{
		Assert.Equal(score, DesignValues.GetScorePerCompletedTicket(now, perfect, 2, 20, 15, 20, out CustomerEmotion result));
		Assert.Equal(emotion, result);
	}

	// Proteins, then noodles, then fillers, each in its list's order.
	[Theory]
	[InlineData(IngredientType.Fish, IngredientType.Beef, -1)]
	[InlineData(IngredientType.Beef, IngredientType.Macaroni, -1)]
	[InlineData(IngredientType.Farfalle, IngredientType.Tomato, -1)]
	[InlineData(IngredientType.Rice, IngredientType.Chicken, 1)]
	[InlineData(IngredientType.Okra, IngredientType.Tomato, 1)]
	[InlineData(IngredientType.Corn, IngredientType.Corn, 0)]
	public void CompareType_OrdersProteinsNoodlesFillers(IngredientType a, IngredientType b, int sign)
	{
		Assert.Equal(sign, Math.Sign(Ingredient.CompareType(a, b)));
	}

	[Theory]
	[InlineData(0, "$0")]
	[InlineData(999, "$999")]
	[InlineData(1000, "$1,000")]
	[InlineData(123456, "$123,456")]
	[InlineData(1234567, "$1,234,567")]
	public void FormatScore_GroupsThousands(int score, string text)
	{
		Assert.Equal(text, GameManager.FormatScore(score));
	}

	// A ticket that runs out while it is being served costs no strike; serving it late scores 0 and costs one.
	[Fact]
	public void StrikeOnTheTicketBeingServed_IsIgnored()
	{
		StartRound();
		Ticket ticket = FirstTicket;
		PlayPrep(ticket);
		PlayCook(ticket);
		Assert.True(WaitUntil(() => Shown("timeBar").GetComponent<UnityEngine.UI.Image>().fillAmount == 0, 20));
		Run("wait 1");
		Assert.Equal(0, Strikes);
		Assert.Equal("x1", Text("numberOfServingsText"));

		PlayServe(1);
		Assert.Equal(1, Strikes);
		Assert.Equal("$0", Text("Score"));
		Assert.Equal("This is a disaster!", Text("BubbleText"));
		Assert.True(ticket == null);
		NoErrors();
	}
}
