namespace Ixtelin.Synapse3.Common
{
    /// <summary>
    /// The themes of the user interface.
    /// </summary>
    public enum SynapseUiTheme
    {
        Dark,
        Light
    }
}
