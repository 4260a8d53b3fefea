/*
 * Holds one string constant, PLATFORM, set to xbox.
 */
namespace VersionUC3
{
    public class XBox
    {
        public const string PLATFORM = "xbox";
    }
}
