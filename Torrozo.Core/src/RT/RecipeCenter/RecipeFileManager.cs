/*
 * Recipe and sequence files under the recipe folder:
 *   <recipe dir>/<chamberId>/<name>.rcp                            a recipe (the name may hold sub folders)
 *   <recipe dir>/<chamberId>/HistoryRecipe/<running name>.rcp      the recipe a run used
 *   <recipe dir>/Sequence/<name>.seq                               a sequence
 * The program registers its IRecipeFileContext with Initialize; it serves the recipe list and the
 * recipe format that recipes are checked against, and posts the manager's events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Torrozo.Common.Util;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.RecipeCenter
{
    /// <summary>
    /// Holds one registered context; every path is rebuilt from PathManager.GetRecipeDir on each
    /// call, so no folder location is cached.
    /// </summary>
    public class RecipeFileManager : Singleton<RecipeFileManager>
    {
        /// <summary>
        /// Appended to every recipe name, history names included, so callers pass names without the
        /// extension.
        /// </summary>
        private const string RecipeExtension = ".rcp";
        private const string SequenceExtension = ".seq";
        /// <summary>
        /// Sub folder of each chamber folder; a history file is reached as an ordinary recipe name
        /// prefixed with this folder.
        /// </summary>
        private const string HistoryFolder = "HistoryRecipe";
        /// <summary>
        /// Lies directly under the recipe dir beside the chamber folders, so all chambers share one
        /// set of sequences.
        /// </summary>
        private const string SequenceFolder = "Sequence";

        /// <summary>
        /// Set only by Initialize; the failure paths of LoadRecipe, GetSequence, DeleteRecipe and
        /// WriteFile, as well as CheckRecipe's format lookup and GetRecipes, call into it, so
        /// Initialize must come before any of them.
        /// </summary>
        private IRecipeFileContext _context;

        public void Initialize(IRecipeFileContext context)
        {
            _context = context;
        }

        /// <summary>
        /// The recipe's content, empty on failure. With needValidation the content must be well-formed XML.
        /// </summary>
        public string LoadRecipe(string chamberId, string recipeName, bool needValidation = true)
        {
            try
            {
                string content = File.ReadAllText(GetRecipePath(chamberId, recipeName));
                if (needValidation)
                {
                    var doc = new XmlDocument();
                    // With no resolver, a DOCTYPE or external entity in the recipe is not fetched
                    // while it is parsed.
                    doc.XmlResolver = null;
                    // Parsed only to prove well-formedness; the document is discarded and the raw
                    // text returned unchanged.
                    doc.LoadXml(content);
                }
                return content;
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                _context.PostWarningEvent(string.Format("Load recipe {0} failed, {1}", recipeName, ex.Message));
                // A missing file, a bad path and malformed XML all end here, so callers must treat
                // "" as not loaded.
                return "";
            }
        }

        /// <summary>
        /// Checks the content against the chamber's recipe format: a TableRecipeData with steps whose
        /// items are all in the format, numbers within the Min/Max the format gives.
        /// </summary>
        public bool CheckRecipe(string chamberId, string recipeContent, out List<string> reasons)
        {
            // Every reason ends with a line break so the caller can join them into one message.
            reasons = new List<string>();

            var formatItems = new Dictionary<string, XmlElement>();
            try
            {
                var formatDoc = new XmlDocument();
                formatDoc.XmlResolver = null;
                // The format text is fetched from the context on each call; failing to fetch or
                // parse it stops the check before the recipe is read.
                formatDoc.LoadXml(_context.GetRecipeDefiniton(chamberId));
                // Keyed by ControlName, so a repeated ControlName keeps its last Step; a format
                // whose Step elements are not at this path leaves the map empty, and every recipe
                // item is then reported as unknown.
                foreach (XmlElement item in formatDoc.SelectNodes("/Torrozo/TableRecipeFormat/Catalog/Group/Step"))
                    formatItems[item.GetAttribute("ControlName")] = item;
            }
            catch (Exception ex)
            {
                reasons.Add(string.Format("Recipe format of {0} is not available, {1}{2}", chamberId, ex.Message, Environment.NewLine));
                return false;
            }

            var recipeDoc = new XmlDocument();
            recipeDoc.XmlResolver = null;
            try
            {
                // Empty content also fails here and is reported as not well-formed.
                recipeDoc.LoadXml(recipeContent);
            }
            catch (Exception ex)
            {
                reasons.Add(string.Format("Recipe is not well-formed XML, {0}{1}", ex.Message, Environment.NewLine));
                return false;
            }

            // Checking the root before the step query gives one clear reason instead of a flood of
            // item reasons.
            if (recipeDoc.DocumentElement.Name != "TableRecipeData")
            {
                reasons.Add(string.Format("Recipe root is {0}, TableRecipeData expected{1}", recipeDoc.DocumentElement.Name, Environment.NewLine));
                return false;
            }

            var steps = recipeDoc.SelectNodes("/TableRecipeData/Step");
            // No return here: the loop below does nothing, and the added reason makes the result
            // false.
            if (steps.Count == 0)
                reasons.Add("Recipe has no step" + Environment.NewLine);

            // Steps are numbered from 1 in the reasons, and every step is checked so all problems
            // are reported at once.
            for (int i = 0; i < steps.Count; i++)
            {
                // the step's items are its attributes and those of its children and grandchildren
                var step = (XmlElement)steps[i];
                var elements = new List<XmlElement> { step };
                foreach (var child in step.ChildNodes.OfType<XmlElement>())
                {
                    elements.Add(child);
                    // Only two levels below the step are collected; attributes on deeper elements
                    // are not checked.
                    elements.AddRange(child.ChildNodes.OfType<XmlElement>());
                }

                foreach (var element in elements)
                {
                    foreach (XmlAttribute item in element.Attributes)
                        CheckItem(i + 1, item, formatItems, reasons);
                }
            }

            // True only when no structure, step or item reason was added.
            return reasons.Count == 0;
        }

        public IEnumerable<string> GetRecipes(string chamberId, bool includingUsedRecipe)
        {
            // Delegates wholly to the context; the manager does not scan the folder itself.
            return _context.GetRecipes(chamberId, includingUsedRecipe);
        }

        public bool SaveAsRecipe(string chamberId, string recipeName, string recipeContent)
        {
            // Always overwrites, creating any sub folders the name contains.
            return WriteFile(GetRecipePath(chamberId, recipeName), recipeContent, true);
        }

        /// <summary>
        /// Keeps the recipe a run used under the chamber's HistoryRecipe folder.
        /// </summary>
        public bool SaveRecipeHistory(string chamberId, string recipeRunningName, string recipeContent, bool overwrite)
        {
            // Example: chamber PM1 and running name Run1 give <recipe
            // dir>/PM1/HistoryRecipe/Run1.rcp; with overwrite false an existing file is kept and
            // false returned.
            return WriteFile(GetRecipePath(chamberId, Path.Combine(HistoryFolder, recipeRunningName)), recipeContent, overwrite);
        }

        /// <summary>
        /// The sequence's content, empty on failure.
        /// </summary>
        public string GetSequence(string sequenceName)
        {
            try
            {
                // Building the path also creates the Sequence folder if it is missing.
                return File.ReadAllText(GetSequencePath(sequenceName));
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                _context.PostWarningEvent(string.Format("Load sequence {0} failed, {1}", sequenceName, ex.Message));
                return "";
            }
        }

        public bool DeleteRecipe(string chamberId, string recipeName)
        {
            try
            {
                string path = GetRecipePath(chamberId, recipeName);
                // A missing recipe returns false without posting an event, unlike a delete that
                // throws.
                if (!File.Exists(path))
                    return false;

                File.Delete(path);
                return true;
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                _context.PostWarningEvent(string.Format("Delete recipe {0} failed, {1}", recipeName, ex.Message));
                return false;
            }
        }

        public bool CheckSequenceFileExist(string sequenceName)
        {
            // Also creates the Sequence folder as a side effect of building the path.
            return File.Exists(GetSequencePath(sequenceName));
        }

        private static void CheckItem(int stepNo, XmlAttribute item, Dictionary<string, XmlElement> formatItems, List<string> reasons)
        {
            XmlElement format;
            // Attribute names must equal a ControlName exactly, case included.
            if (!formatItems.TryGetValue(item.Name, out format))
            {
                reasons.Add(string.Format("Step {0}: {1} is not in the recipe format{2}", stepNo, item.Name, Environment.NewLine));
                return;
            }

            double min, max;
            // An absent Min or Max reads as empty text and fails to parse, leaving that side
            // unbounded; the invariant culture makes "0.5" and "1e3" parse the same on any machine
            // locale.
            bool hasMin = double.TryParse(format.GetAttribute("Min"), NumberStyles.Float, CultureInfo.InvariantCulture, out min);
            bool hasMax = double.TryParse(format.GetAttribute("Max"), NumberStyles.Float, CultureInfo.InvariantCulture, out max);
            // Items with no numeric bound accept any text.
            if (!hasMin && !hasMax)
                return;

            double value;
            if (!double.TryParse(item.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                reasons.Add(string.Format("Step {0}: {1} value {2} is not a number{3}", stepNo, item.Name, item.Value, Environment.NewLine));
                return;
            }

            // Bounds are inclusive. Example: Min "0", Max "100" and value "150" give "Step 2: X
            // value 150 is out of range [0, 100]"; with only Min "0", value "-1" reports "[0, ]".
            if ((hasMin && value < min) || (hasMax && value > max))
            {
                reasons.Add(string.Format("Step {0}: {1} value {2} is out of range [{3}, {4}]{5}", stepNo, item.Name, item.Value,
                    format.GetAttribute("Min"), format.GetAttribute("Max"), Environment.NewLine));
            }
        }

        private bool WriteFile(string path, string content, bool overwrite)
        {
            try
            {
                // With overwrite false, an existing file is left untouched and reported as a
                // warning rather than raised.
                if (!overwrite && File.Exists(path))
                {
                    _context.PostWarningEvent(string.Format("Save {0} failed, the file exists", path));
                    return false;
                }

                // Creates every missing folder on the path, such as the sub folders of "Sub\Etch"
                // or HistoryRecipe.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, content);
                return true;
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                _context.PostWarningEvent(string.Format("Save {0} failed, {1}", path, ex.Message));
                return false;
            }
        }

        // names use '\' for sub folders
        private static string ToLocalPath(string name)
        {
            // On Windows this changes nothing; elsewhere "Sub\Etch" becomes "Sub/Etch", so the sub
            // folder is kept.
            return name.Replace('\\', Path.DirectorySeparatorChar);
        }

        private static string GetRecipePath(string chamberId, string recipeName)
        {
            // Example: chamber PM1 and name "Sub\Etch" give <recipe dir>/PM1/Sub/Etch.rcp.
            return Path.Combine(PathManager.GetRecipeDir(), chamberId, ToLocalPath(recipeName) + RecipeExtension);
        }

        private static string GetSequenceDir()
        {
            // The trailing separator marks the result as a folder; Path.Combine appends the file
            // name after it without doubling it.
            string dir = Path.Combine(PathManager.GetRecipeDir(), SequenceFolder) + Path.DirectorySeparatorChar;
            // Does nothing when the folder already exists, so repeating it on every lookup is
            // harmless.
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static string GetSequencePath(string sequenceName)
        {
            return Path.Combine(GetSequenceDir(), ToLocalPath(sequenceName) + SequenceExtension);
        }
    }
}
