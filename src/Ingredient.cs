/*
 * Handles one ingredient. Init sets its type, puts it on the conveyor and picks its sprite from
 * the type. StartTween runs one movement sequence at a time. For chopping, SetChopSprites hides
 * the whole sprite and shows particles colored by group, WobbleChopSprites jiggles them, and
 * FlingChopSprites stops the rumble and throws them out. CompareType sorts types as proteins, then
 * noodles, then fillers.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class Ingredient : MonoBehaviour
{
    public IngredientType IngredientType
    {
        get { return ingredientType; }
    }

    public IngredientStatus Status;

    private IngredientType ingredientType;
    private Sequence currentSequence;

    [SerializeField]
    private GameObject[] choppedParticles;
    private Coroutine rumbleCoroutine;

    /// <summary>
    /// Filler, Noodle and Protein also set the sort order used by ingredientTypeOrderValue.
    /// </summary>
    public static readonly IngredientType[] Filler = { IngredientType.Tomato, IngredientType.Onion, IngredientType.Carrot, IngredientType.Celery, IngredientType.Leek, IngredientType.Beans, IngredientType.Avocado, IngredientType.Potato, IngredientType.Corn, IngredientType.Okra };
    /// <summary>
    /// Color groups for the chop particles. A type in none of them keeps the particle's existing
    /// sprite.
    /// </summary>
    private static readonly IngredientType[] greenParticles = { IngredientType.Celery, IngredientType.Leek, IngredientType.Avocado, IngredientType.Okra };
    private static readonly IngredientType[] orangeParticles = { IngredientType.Carrot, IngredientType.Beans, IngredientType.Rotini, IngredientType.Farfalle, IngredientType.Macaroni, IngredientType.Ramen };
    private static readonly IngredientType[] redParticles = { IngredientType.Tomato, IngredientType.Beef, IngredientType.Fish };
    private static readonly IngredientType[] whiteParticles = { IngredientType.Rice, IngredientType.Egg, IngredientType.Tofu, IngredientType.Potato, IngredientType.Chicken, IngredientType.Onion, IngredientType.Corn };

    public static readonly IngredientType[] Noodle = { IngredientType.Macaroni, IngredientType.Ramen, IngredientType.Rice, IngredientType.Rotini, IngredientType.Farfalle };
    public static readonly IngredientType[] Protein = { IngredientType.Fish, IngredientType.Chicken, IngredientType.Egg, IngredientType.Tofu, IngredientType.Beef };

    public Ingredient Init(IngredientType _ingredientType)
    {
        Status = IngredientStatus.OnConveyor;
        ingredientType = _ingredientType;

        SetSprite();

        return this;
    }

    /// <summary>
    /// Kills the running sequence before building a new one, so two sequences never drive the
    /// transform at once.
    /// </summary>
    public Sequence StartTween(Func<Transform, Sequence> tweenSequence)
    {
        if (currentSequence != null) currentSequence.Kill();
        currentSequence = tweenSequence(transform);
        return currentSequence;
    }

    public void SetSprite(bool highlight = false)
    {
        // Sprites are stored in pairs for each type. A type with value 3 uses sprite 6, or 7 when
        // highlighted.
        if (highlight) GetComponent<tk2dSprite>().SetSprite((int)IngredientType * 2 + 1);
        else GetComponent<tk2dSprite>().SetSprite((int)IngredientType * 2);
    }

    public void SetChopSprites()
    {
        GetComponent<MeshRenderer>().enabled = false;

        foreach (var particle in choppedParticles)
        {
            particle.SetActive(true);

            // Checks green, orange, red and white in order. The first group holding the type sets
            // the sprite.
            if (Utilities.Contains(greenParticles, IngredientType)) particle.GetComponent<tk2dSprite>().SetSprite("ST_Particle_Ingredients_Small_3");
            else if (Utilities.Contains(orangeParticles, IngredientType)) particle.GetComponent<tk2dSprite>().SetSprite("ST_Particle_Ingredients_Small_1");
            else if (Utilities.Contains(redParticles, IngredientType)) particle.GetComponent<tk2dSprite>().SetSprite("ST_Particle_Ingredients_Small_2");
            else if (Utilities.Contains(whiteParticles, IngredientType)) particle.GetComponent<tk2dSprite>().SetSprite("ST_Particle_Ingredients_Small_4");
        }
    }

    public void WobbleChopSprites()
    {
        foreach (var particle in choppedParticles)
        {
            // Each particle gets its own random time of 0.1 to 0.3 seconds, used for both the move
            // out and the move back.
            float wobbleDuration = UnityEngine.Random.Range(.1f, .3f);
            // Saves the start position so the particle returns exactly to it.
            Vector3 particlePosition = particle.transform.localPosition;
            particle.transform.DOLocalMoveY(particlePosition.y + UnityEngine.Random.Range(-20f, 20f), wobbleDuration).SetEase(Ease.InOutQuad).OnComplete(() =>
            {
                particle.transform.DOLocalMoveY(particlePosition.y, wobbleDuration);
            });
        }
    }

    /// <summary>
    /// Moves up 0.5 in total over 4 frames and back down over 4 frames. It then starts a fresh copy
    /// of itself and stores that copy's handle, so the rumble repeats until FlingChopSprites stops
    /// it.
    /// </summary>
    public IEnumerator Rumble()
    {
        int rumbleFrames = 4;
        var rumbleChange = new Vector3(0, .5f, 0);
        for (int i = 0; i < rumbleFrames; ++i)
        {
            transform.localPosition += rumbleChange;
            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < rumbleFrames; ++i)
        {
            transform.localPosition -= rumbleChange;
            yield return new WaitForEndOfFrame();
        }

        // Each restart replaces rumbleCoroutine with the newest copy.
        rumbleCoroutine = StartCoroutine(Rumble());
    }

    public void FlingChopSprites()
    {
        // Stops the rumble first so it does not keep moving the transform after the fling.
        Utilities.SafeStopCoroutine(this, ref rumbleCoroutine);

        for (int i = 0; i < choppedParticles.Length; ++i)
        {
            // The integer Random.Range excludes its upper bound, so offsets scale by 20 to 39 and
            // 50 to 99. Particle 0 does not move. For particle 2, draws of 30 and 75 move it 60
            // left and 150 up.
            var localX = choppedParticles[i].transform.localPosition.x - (i * UnityEngine.Random.Range(20, 40));
            var localY = choppedParticles[i].transform.localPosition.y + (i * UnityEngine.Random.Range(50, 100));
            choppedParticles[i].transform.DOLocalMove(new Vector3(localX, localY), .5f).SetEase(Ease.InOutQuad);
        }
    }

    /// <summary>
    /// Returns a negative, zero or positive value, so it fits a Comparison sort. Fish (0) against
    /// Macaroni (5 + 0) gives -5.
    /// </summary>
    public static int CompareType(IngredientType _a, IngredientType _b)
    {
        return ingredientTypeOrderValue(_a) - ingredientTypeOrderValue(_b);
    }

    /// <summary>
    /// Noodles are offset by the 5 proteins and fillers by 10, so Tomato is 10. A type in no list
    /// is 0, the same as Fish.
    /// </summary>
    private static int ingredientTypeOrderValue(IngredientType _ingredientType)
    {
        if (Utilities.Contains(Protein, _ingredientType)) return Utilities.IndexOf(Protein, _ingredientType);
        else if (Utilities.Contains(Noodle, _ingredientType)) return Protein.Length + Utilities.IndexOf(Noodle, _ingredientType);
        else if (Utilities.Contains(Filler, _ingredientType)) return Protein.Length + Noodle.Length + Utilities.IndexOf(Filler, _ingredientType);
        else return 0;
    }
}
