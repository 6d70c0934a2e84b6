namespace Pet
{
    /// <summary>
    /// A parameter of an analytics event; AnalitycsEvent's list constructor takes these.
    /// </summary>
    public class AnalitycsParameter
    {
    }
}
