/// <summary>
/// What a stroke of TexturePainter leaves: a paint splat or a sticker.
/// </summary>
public enum Painter_BrushMode
{
    PAINT,
    DECAL
}

public enum TypeOfLock
{
    Simple,
    Shop
}

public enum TypeOfReward
{
    Free,
    Video,
    Bonus
}
