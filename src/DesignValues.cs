using UnityEngine;

/// <summary>
/// The tuning table. Arrays "ByDifficulty" hold one entry per GameManager.Difficulty (0 to 2).
/// </summary>
public static class DesignValues
{
    // Chances per conveyor spawn attempt (one every 1.5 s).
    private const float ingredientSpawnMissingChance = .15f;
    private const float ingredientSpawnTotallyRandomChance = .2f;
    private const float ingredientSpawnRandomFromTicketsChance = .5f;

    // Ticket life: a base for the camera moves, sucker and bowls, plus time to catch and chop each
    // ingredient, to fill each serving, and the pot presses themselves.
    private const float ticketBaseTime = 12f;
    private const float ticketTimePerIngredient = 3f;
    private const float ticketTimePerServing = 2f;

    // Score for each "$" on a ticket.
    private const int scorePerMoneyHappy = 100;
    private const int scorePerMoneyUpset = 50;

    public static bool IsNextIngredientSpawnMissing
    {
        get { return Random.value < ingredientSpawnMissingChance; }
    }

    /// <summary>
    /// Any type at all, even one no ticket asks for.
    /// </summary>
    public static bool IsNextIngredientSpawnTotallyRandom
    {
        get { return Random.value < ingredientSpawnTotallyRandomChance; }
    }

    public static bool IsNextIngredientSpawnRandomFromTickets
    {
        get { return Random.value < ingredientSpawnRandomFromTicketsChance; }
    }

    /// <summary>
    /// Chops added for each ingredient put on the board; chops are at least 0.3 s apart.
    /// </summary>
    public static readonly DesignRange ChopsRequired = new DesignRange { min = 2, max = 3 };

    /// <summary>
    /// Seconds the pot is held per ingredient, for each serving.
    /// </summary>
    public static readonly DesignRange PotPressTimePerIngredient = new DesignRange { min = .5f, max = .5f };

    /// <summary>
    /// Seconds between bowls; the first bowl comes after min.
    /// </summary>
    public static readonly DesignRange BowlSpawnInterval = new DesignRange { min = 1.2f, max = 2f };

    public static readonly DesignRange[] TicketIngredientsByDifficulty = new DesignRange[]
    {
        new DesignRange { min = 2, max = 3 },
        new DesignRange { min = 3, max = 4 },
        new DesignRange { min = 4, max = 5 },
    };

    public static readonly DesignRange[] TicketServingsByDifficulty = new DesignRange[]
    {
        new DesignRange { min = 1, max = 2 },
        new DesignRange { min = 1, max = 3 },
        new DesignRange { min = 2, max = 3 },
    };

    /// <summary>
    /// Seconds from one ticket to the next.
    /// </summary>
    public static readonly float[] TicketIntervalsByDifficulty = new float[] { 20f, 16f, 12f };

    /// <summary>
    /// Local units per second along the serve counter.
    /// </summary>
    public static readonly float[] BowlSpeedByDifficulty = new float[] { 250f, 300f, 350f };

    /// <summary>
    /// Seconds the nozzle takes to jump back before it squeezes again.
    /// </summary>
    public const float SqweezResetTime = .3f;

    /// <summary>
    /// The number of "$" on the ticket: 2 ingredients give 1, 5 give 4.
    /// </summary>
    public static int GetMoneyPerTicket(int _numIngredients)
    {
        return _numIngredients - 1;
    }

    /// <summary>
    /// For example 2 ingredients and 1 serving give 12 + 6 + 2 + 1 = 21 s; 5 and 3 give 40.5 s.
    /// </summary>
    public static float GetTimePerTicket(int _numIngredients, int _numServings)
    {
        return ticketBaseTime + ticketTimePerIngredient * _numIngredients + ticketTimePerServing * _numServings + PotPressTimePerIngredient.max * _numIngredients * _numServings;
    }

    /// <summary>
    /// Happy for a perfect match served by lateTime; Angry, and 0, after destroyTime or when late
    /// and not perfect; Upset otherwise. Only Angry scores 0, which GameManager counts as a strike.
    /// </summary>
    public static int GetScorePerCompletedTicket(float _timeNow, bool _perfectMatch, int _moneyToEarn, float _lifeTime, float _lateTime, float _destroyTime, out CustomerEmotion _resultEmotion)
    {
        bool late = _timeNow > _lateTime;

        if (_timeNow > _destroyTime || (late && !_perfectMatch))
        {
            _resultEmotion = CustomerEmotion.Angry;
            return 0;
        }

        if (_perfectMatch && !late)
        {
            _resultEmotion = CustomerEmotion.Happy;
            return _moneyToEarn * scorePerMoneyHappy;
        }

        _resultEmotion = CustomerEmotion.Upset;
        return _moneyToEarn * scorePerMoneyUpset;
    }
}
