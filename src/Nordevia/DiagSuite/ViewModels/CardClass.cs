namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// Kind of card in a back panel slot; picks the template table the selector looks in.
    /// </summary>
    public enum CardClass
    {
        Input,
        Output,
        System,
        Other
    }
}
