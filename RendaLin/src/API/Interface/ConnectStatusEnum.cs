/*
 * Three link states, running from having no link through a search to an open link.
 */
namespace RendaLin.API.Interface
{
    public enum ConnectStatusEnum
    {
        NotConnected,
        Searching,
        Connected
    }
}
