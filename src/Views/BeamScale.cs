namespace VSCodeSuperLauncher.Views;

/// <summary>
/// Size of a panel's beam: none, the small one of a tile, or the larger one of a card.
/// </summary>
public enum BeamScale
{
    None,
    Tile,
    Card,
}
