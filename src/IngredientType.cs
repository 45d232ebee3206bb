/// <summary>
/// Fillers, then noodles, then proteins. The value picks the tk2d sprites: normal at type*2,
/// highlighted at type*2+1.
/// </summary>
public enum IngredientType
{
    Tomato,
    Onion,
    Carrot,
    Celery,
    Leek,
    Beans,
    Avocado,
    Potato,
    Corn,
    Okra,
    Macaroni,
    Ramen,
    Rice,
    Rotini,
    Farfalle,
    Fish,
    Chicken,
    Egg,
    Tofu,
    Beef,
}
