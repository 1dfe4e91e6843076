namespace Galnoro.Mobile.Core.Infraestructure.Interfaces
{
    /// <summary>
    /// Handed in by the library's caller: the site the signed-in user works on.
    /// </summary>
    public interface ISecurityService
    {
        int IdSelectedSite { get; }
    }
}
