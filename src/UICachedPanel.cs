/// <summary>
/// An animated panel whose widgets stay built while it is closed.
/// </summary>
public class UICachedPanel : AnimatedPanel
{
}
