/*
 * Loads census items of type "TEMPLATE" through the CensusItemLoader base and adds each resulting
 * template to the cache shared through TemplateManager. LoadImpl wraps the caller's completion
 * callback: it upserts a non-null template first, then runs the callback with the same value, null
 * included, so callers receive an already cached template.
 */
using System;
using allalor.common.patterns;
using com.garrarel.snowstorm.versioning.census;
using com.garrarel.snowstorm.versioning.loaders;

namespace com.garrarel.snowstorm.template.loaders
{
    public class TemplateLoader : CensusItemLoader<Template>
    {
        #region Constants

        /// <summary>
        /// This item type string is passed to the base loader by the constructor.
        /// </summary>
        public const string CensusItemTemplateType = "TEMPLATE";

        #endregion

        #region Constructors

        public TemplateLoader(ushort parallelism)
            : base(parallelism, CensusItemTemplateType)
        {
        }

        #endregion

        #region Protected Methods

        protected override void LoadImpl(JSONLoader jsonLoader, CensusItem item, Action<Template> itemLoadComplete)
        {
            base.LoadImpl(jsonLoader, item, delegate(Template template)
            {
                if (template != null)
                    TemplateManager.Instance.TemplateCache.Upsert(template);

                if (itemLoadComplete != null)
                    itemLoadComplete(template);
            });
        }

        #endregion
    }
}
