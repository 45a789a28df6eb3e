/*
 * Keeps loaded templates in a Cache keyed by id, with a second index keyed by each template's
 * runtime type. Lookups read by id or by type, while loaders in this assembly add or replace
 * entries through the internal Upsert overloads. The type index is registered in the constructor,
 * right after the cache is built and before anything can be upserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using allalor.common.caching;

namespace com.garrarel.snowstorm.template
{
    public class TemplateCache
    {
        #region Public Members

        public readonly Cache<Template, string> Cache;

        #endregion

        #region Protected Members

        /// <summary>
        /// Keys are concrete runtime types, so GetByType&lt;T&gt; finds templates whose type is
        /// exactly T. For example, GetByType&lt;Template&gt;() matches nothing, because Template is
        /// abstract.
        /// </summary>
        protected readonly Cache<Template, string>.SecondaryKey<Type> TemplatesByTypeSecondaryKey;

        #endregion

        #region Constructor

        public TemplateCache()
        {
            this.Cache = new Cache<Template, string>((t) => t.Id);

            //=======CACHES SECONDARY KEYS=========================================================
            this.TemplatesByTypeSecondaryKey = this.Cache.AddSecondaryKey<Type>((t) => t.GetType());
        }

        #endregion

        #region Public Properties

        public int Count { get { return this.Cache.Count; } }

        #endregion

        #region Public Methods

        public Template Get(string id)
        {
            // Both a null id and an empty id raise ArgumentNullException.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");
                
            return this.Cache[id];
        }

        public T Get<T>(string id)
            where T : Template
        {
            // This is a hard cast, so an entry stored under the id with another type throws
            // InvalidCastException.
            return (T)this.Get(id);
        }

        public List<T> GetByType<T>() where T : Template
        {
            return (from Template t in this.TemplatesByTypeSecondaryKey[typeof(T)]
                    select (T)t).ToList();
        }

        internal void Upsert(Template template)
        {
            if (template == null)
                throw new ArgumentNullException("template");

            // The single template is wrapped in a one-element array so that the batch upsert
            // handles it.
            this.Cache.Upsert(new Template[] { template });
        }

        internal void Upsert(IEnumerable<Template> templates)
        {
            if (templates == null)
                throw new ArgumentNullException("templates");

            this.Cache.Upsert(templates);
        }

        public void Clear()
        {
            this.Cache.Clear();
        }

        #endregion
    }
}
