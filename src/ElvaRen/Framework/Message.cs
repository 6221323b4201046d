namespace ElvaRen.Framework
{
    /// <summary>
    /// Marks a type that can be sent through the MessageSystem.
    /// </summary>
    public interface Message
    {
    }
}
