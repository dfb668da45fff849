/*
 * Declares a class whose only constructor is private, blocking outside instantiation.
 */
namespace Egg.Forms.Shared.Net
{
    public class NoContent
    {
        private NoContent()
        {
        }
    }
}
