using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// The default clamp behaviour: it lets the container go anywhere. The scroller brings the
    /// content back to its ends once a drag is released.
    /// </summary>
    public class DisabledClampingBehaviour : UnityBehaviour, IClampBehaviour
    {
        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
        }

        public virtual Vector3 Clamp(Vector3 aValue)
        {
            return aValue;
        }

        public virtual bool ClampIfRequired(ref Vector3 aValue)
        {
            return false;
        }
    }
}
