/*
 * What the program serves to the recipe file manager: the recipe format (RecipeFormat.xml as
 * the program adapts it), the recipe template, the recipe list, and the ways to post events.
 */
using System.Collections.Generic;

namespace Torrozo.Core.RT.RecipeCenter
{
    public interface IRecipeFileContext
    {
        string GetRecipeDefiniton(string chamberId);

        IEnumerable<string> GetRecipes(string chamberId, bool includingUsedRecipe);

        string GetRecipeTemplate(string chamberId);

        void PostEvent(string message);

        void PostInfoEvent(string message);

        void PostWarningEvent(string message);

        void PostAlarmEvent(string message);

        void PostDialogEvent(string message);

        void PostInfoDialogMessage(string message);

        void PostWarningDialogMessage(string message);

        void PostAlarmDialogMessage(string message);
    }
}
