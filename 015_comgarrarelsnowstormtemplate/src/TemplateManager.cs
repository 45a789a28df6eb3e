/*
 * Holds the one process-wide TemplateCache, which the constructor creates. Template loaders fill
 * it through Instance, and the id lookups pass straight to it, keeping its argument checks and
 * cast.
 */
using allalor.common.patterns;

namespace com.garrarel.snowstorm.template
{
    public sealed class TemplateManager : Singleton<TemplateManager>
    {
        #region Construction

        private TemplateManager()
        {
            this.InstanciateCaches();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Only the constructor assigns this, so every caller of Instance shares the same cache.
        /// </summary>
        public TemplateCache TemplateCache { get; private set; }

        #endregion

        #region Private Methods

        private void InstanciateCaches()
        {
            this.TemplateCache = new TemplateCache();
        }

        #endregion

        #region Public Methods

        public Template GetTemplate(string id)
        {
            return this.TemplateCache.Get(id);
        }

        public T GetTemplate<T>(string id)
            where T : Template
        {
            return this.TemplateCache.Get<T>(id);
        }

        #endregion
    }
}
