/*
 * Data-free PropertyAttribute marker, applied to PoolInfo.PoolType.
 */
using UnityEngine;

namespace BelmeZa
{
public class PoolTypeAttribute : PropertyAttribute {
    public PoolTypeAttribute()
    {
    }
}
}
