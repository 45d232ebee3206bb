using System;
using System.Collections.Generic;
using UnityEngine;

public class TicketManager : MonoBehaviour
{
    public static TicketManager Instance;

    [SerializeField] private GameObject ticketPrefab;
    [SerializeField] private AudioClip orderUpBell;

    private float nextTicketTime = 10;
    private List<Ticket> tickets = new List<Ticket>();
    private int ticketsSoFar = 0;

    public int TicketCount { get { return tickets.Count; } }
    /// <summary>
    /// Null when empty, so callers must check before use.
    /// </summary>
    public Ticket FirstTicket { get { if (TicketCount > 0) return tickets[0]; return null; } }

    private void Awake()
    {
        Instance = this;
    }
    private void Update()
    {
        if (GameManager.Instance.Paused)
        {
            // no spawning allowed if paused
            return;
        }
        // spawn new tickets at regular intervals, starting from 10 seconds in
        if (GameManager.Instance.TimeUnpaused >= nextTicketTime)
        {
            SpawnTicket();
        }
    }

    public void DestroyAll()
    {
        foreach (Ticket ticket in tickets)
        {
            Destroy(ticket.gameObject);
        }
        tickets.Clear();
    }

    public static IngredientType[] TutorialIngredients = new IngredientType[]
    {
        IngredientType.Avocado, IngredientType.Beans,
    };
    public void SpawnTicket()
    {
        // if already at maximum number of tickets allowed, don't make new one
        // also if tutorial, only display one ticket at a time
        if (tickets.Count < 3)
        {
            if (!GameManager.Instance.Tutorial || tickets.Count < 1)
            {
                // Difficulty beyond the table's end clamps to the last entry, so tables need not
                // grow with difficulty.
                int numIngredients = DesignValues.TicketIngredientsByDifficulty[Mathf.Min(GameManager.Instance.Difficulty, DesignValues.TicketIngredientsByDifficulty.Length - 1)].intValue;
                int numServings = DesignValues.TicketServingsByDifficulty[Mathf.Min(GameManager.Instance.Difficulty, DesignValues.TicketServingsByDifficulty.Length - 1)].intValue;

                // if this is the player's first or second ticket, make it slightly easier
                if (ticketsSoFar == 0)
                {
                    numIngredients = 2;
                    numServings = 1;
                }
                else if (ticketsSoFar == 1)
                {
                    numIngredients = 3;
                    numServings = 2;
                }

                int ticketValue = DesignValues.GetMoneyPerTicket(numIngredients);
                float ticketTime = DesignValues.GetTimePerTicket(numIngredients, numServings);

                IngredientType[] requestedIngredients = new IngredientType[numIngredients];
                // put one noodle ingredient in 100% of the time
                int noodleIndex = UnityEngine.Random.Range(0, numIngredients);
                // put one protein ingredient in 50% of the time
                int proteinIndex = -1;
                if (Utilities.FiftyFifty)
                {
                    // May pick the same index as the noodle; the noodle branch wins, so the
                    // protein is then silently dropped.
                    proteinIndex = UnityEngine.Random.Range(0, numIngredients);
                }

                // for each ingredient, randomly select a type, in order
                for (int i = 0; i < numIngredients; ++i)
                {
                    // set start noodle to random noodle
                    if (i == noodleIndex)
                    {
                        requestedIngredients[i] = Utilities.RandomElement(Ingredient.Noodle);
                    }
                    // set end protein to random protein
                    else if (i == proteinIndex)
                    {
                        requestedIngredients[i] = Utilities.RandomElement(Ingredient.Protein);
                    }
                    // set middle to random filler
                    else
                    {
                        requestedIngredients[i] = Utilities.RandomElement(Ingredient.Filler);
                    }
                }
                // sort the list of ingredients from noodles to proteins
                Array.Sort(requestedIngredients, Ingredient.CompareType);

                // if tutorial, use tutorial ingredients instead
                if (GameManager.Instance.Tutorial)
                {
                    // Value and time are computed again for the tutorial's own ingredient count.
                    // All tutorial tickets share this one static array.
                    requestedIngredients = TutorialIngredients;
                    ticketValue = DesignValues.GetMoneyPerTicket(requestedIngredients.Length);
                    ticketTime = DesignValues.GetTimePerTicket(requestedIngredients.Length, numServings);
                }

                // finally, create the ticket
                GameObject go = Instantiate(ticketPrefab);
                Ticket ticket = go.GetComponent<Ticket>();
                ticket.Init(ticketTime, numServings, ticketValue, requestedIngredients);
                // Position is set before Add, so the current count is the new ticket's slot index.
                ticket.SetPositionAtIndex(tickets.Count);
                tickets.Add(ticket);

                // audio feedback on new ticket
                BAudioManager.Instance.CreateAndPlayAudio(orderUpBell);

                // if this is the second ticket, hide tutorial hands (if exists)
                if (tickets.Count > 1)
                {
                    GameManager.SetTutorialBoxActive(GetComponent<Phase1PrepManager>().TutorialTimed, false);
                }

                ticketsSoFar++;
            }
        }
        // ALWAYS increment next time
        nextTicketTime = GameManager.Instance.TimeUnpaused + DesignValues.TicketIntervalsByDifficulty[Mathf.Min(GameManager.Instance.Difficulty, DesignValues.TicketIntervalsByDifficulty.Length - 1)];
    }

    public void DestroyTicket(Ticket _ticket)
    {
        if (tickets.Contains(_ticket))
        {
            tickets.Remove(_ticket);
            Destroy(_ticket.gameObject);

            // reset indices
            for (int i = 0; i < tickets.Count; ++i)
            {
                // Remaining tickets shift down to close the gap left by the removed one.
                tickets[i].SetPositionAtIndex(i);
            }
        }
    }

    public IngredientType RandomIngredientFromTickets()
    {
        // Throws if there are no tickets; check TicketCount first.
        return Utilities.RandomElement(Utilities.RandomElement(tickets).IngredientTypes);
    }

    // return value: whether a ticket was matched, ok if near or not ok if far
    public bool FindBestMatchingTicket(List<Ingredient> _ingredients, out Ticket _foundTicket, out bool _perfectMatch)
    {
        _foundTicket = null;
        int fewestFailures = 2;
        foreach (Ticket ticket in tickets)
        {
            bool[] ticketTypesFilled = new bool[ticket.IngredientTypes.Length];
            int numFailures = 0;
            foreach (Ingredient ing in _ingredients)
            {
                // Only ingredients currently on the flinger are counted; everything else in the
                // list is ignored, so an empty or all-off-flinger list scores every ticket by its
                // missing slots alone.
                if (ing.Status != IngredientStatus.OnFlinger)
                    continue;

                bool typeNeeded = false;
                // Each served ingredient claims only the first unfilled slot of its type, so
                // duplicates on a ticket need one served ingredient apiece.
                for (int i = 0; i < ticket.IngredientTypes.Length; ++i)
                {
                    if (!ticketTypesFilled[i])
                    {
                        // found the ingredient that fills a ticket requirement
                        if (ing.IngredientType == ticket.IngredientTypes[i])
                        {
                            ticketTypesFilled[i] = true;
                            typeNeeded = true;
                            break;
                        }
                    }
                }
                // if ingredient fills no requirement, we have a potential failure
                if (!typeNeeded)
                {
                    numFailures += 1;
                }
            }
            // also add failure for each missing ingredient
            numFailures += Utilities.Count(ticketTypesFilled, false);

            // if everything fits, fail rate should be 0, but we should still check other tickets
            // near ones (up to two failures) keep the one with the fewest
            if (numFailures <= fewestFailures)
            {
                fewestFailures = numFailures;
                _foundTicket = ticket;
                if (numFailures == 0)
                {
                    // perfect tickets are always the best, return immediately
                    _perfectMatch = true;
                    return true;
                }
                // else, we need to also check other tickets to see
            }
        }
        
        _perfectMatch = false;
        return _foundTicket != null;
    }

    public void SetPause(bool _paused)
    {
        foreach (Ticket ticket in tickets)
        {
            ticket.SetPause(_paused);
        }
    }

}
