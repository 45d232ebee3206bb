/// <summary>
/// Where an ingredient is on its way from the conveyor to the catapult.
/// </summary>
public enum IngredientStatus
{
    OnConveyor,
    GettingChopped,
    FullyChopped,
    OnFlinger,
    Removing,
}
