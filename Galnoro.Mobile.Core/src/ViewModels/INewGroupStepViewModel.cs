/*
 * Lets each new-group step validate itself, returning a bool and giving an error message through
 * an out parameter.
 */
namespace Galnoro.Mobile.Core.ViewModels
{
    public interface INewGroupStepViewModel
    {
       bool Validate(out string error);
    }
}
