/*
 * Fixed string keys, each equal to its constant's own name, shared so callers spell them alike.
 */
namespace Torrozo.RT.FactoryAutomation
{
    public static class DVIDName
    {
        public const string EventName = "EventName";
        public const string LotId = "LotId";
        public const string RecipeId = "RecipeId";
        public const string JobId = "JobId";
    }

}
