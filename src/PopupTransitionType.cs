/// <summary>
/// Names the popup transition styles, with None meaning no animation.
/// </summary>
public enum PopupTransitionType
{
    None,
    Scale,
    TopDownOutBounce,
    BottomUp
}
