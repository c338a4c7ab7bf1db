/*
 * Names the sounds AudioHelper.PlayAudio plays after scans and tag lookups.
 */
namespace NorraNex.Services
{
    public enum Sounds
    {
        Found,
        NotFound,
        Scanner
    }
}
