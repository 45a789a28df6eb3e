/*
 * Base type for templates, holding an id and a name that only this assembly can set, stored by
 * FullSerializer under the keys "id" and "name" and marked with TemplateComponent. Two templates
 * are equal when both fields match, and the hash uses only the id.
 */
using System;
using com.garrarel.snowstorm.template.attribute;
using SollaBex.attribute;
using FullSerializer;

namespace com.garrarel.snowstorm.template
{
    [TemplateComponent]
    public abstract class Template
    {
        #region Private Members

        private string id;
        private string name;

        #endregion

        #region Public Members

        [fsProperty("id")]
        public string Id { get { return this.id; } internal set { this.id = value; } }

        [fsProperty("name")]
        public string Name { get { return this.name; } internal set { this.name = value; } }

        #endregion

        #region Object Overrides

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            Template t = obj as Template;

            // Any Template subclass passes this check, so templates of different concrete types
            // with the same id and name compare equal.
            if (t == null)
                return false;
            else 
                return this.Id == t.Id && this.Name == t.Name;
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        #endregion
    }
}
