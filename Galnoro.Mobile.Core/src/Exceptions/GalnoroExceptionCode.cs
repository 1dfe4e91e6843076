/*
 * Error categories: rejected or failed requests, an invalid view, and an invalid reward type.
 */
namespace Galnoro.Mobile.Core.Exceptions
{
    public enum GalnoroExceptionCode
    {
        BadRequestException,
        ForbiddenException,
        UnauthorizedException,
        RequestException,
        InvalidView,
        InvalidRewardType
    }
}
