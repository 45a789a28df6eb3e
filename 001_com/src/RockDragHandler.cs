/*
 * Lets several sources override a rock's Rigidbody drag and angular drag at once, and falls back
 * to default values when none of them is active. Each source is a RockDragHandlerInfo entry in a
 * list built in Start. EnableDrag and DisableDrag change one entry and then call SetDrag. SetDrag
 * walks the list in order and writes the first enabled entry's values, or the defaults, to the
 * Rigidbody. OnDisable switches every entry off, so the Rigidbody is left with the default drag.
 */
using UnityEngine;
using System.Collections.Generic;

public class RockDragHandler : MonoBehaviour
{
    /// <summary>
    /// List order sets precedence: SetDrag applies the first enabled entry, so LIQUID_POOL wins
    /// over MOUSE_DRAG when both are on. The list is null until Start runs, so EnableDrag,
    /// DisableDrag and OnDisable need Start to have run first.
    /// </summary>
    private List< RockDragHandlerInfo > m_ListDragType = null;

    /// <summary>
    /// Values written back whenever no entry is enabled; RockInitializer sets them from the rock's
    /// configured drag.
    /// </summary>
    public float m_DefaultDragValue;
    public float m_DefaultDragAngularValue;

    public bool m_DebugDisplay = false;

    private void Start()
    {
        m_ListDragType = new List< RockDragHandlerInfo >();
        // Each type gets exactly one entry, which starts disabled with zero drag.
        m_ListDragType.Add( new RockDragHandlerInfo( RockDragHandlerType.LIQUID_POOL ) );
        m_ListDragType.Add( new RockDragHandlerInfo( RockDragHandlerType.MOUSE_DRAG ) );
    }

    private void OnDisable()
    {
        // Turning every entry off makes SetDrag fall through to the default values.
        foreach( RockDragHandlerInfo lInfo in m_ListDragType )
        {
            lInfo.m_IsEnable = false;
        }

        SetDrag();
    }

    public void EnableDrag( RockDragHandlerType aType, float aDragValue, float aDragAngularValue )
    {
        // Only the first entry with a matching type is updated; an unknown type changes nothing,
        // but SetDrag still re-applies the current winner.
        foreach( RockDragHandlerInfo lInfo in m_ListDragType )
        {
            if ( lInfo.m_Type == aType )
            {
                lInfo.m_IsEnable        = true;
                lInfo.m_DragValue       = aDragValue;
                lInfo.m_DragAngularValue= aDragAngularValue;
                break;
            }
        }

        // Recomputed after every change, so enabling a lower-priority type while a higher one is
        // active leaves the Rigidbody unchanged.
        SetDrag();
    }

    public void DisableDrag( RockDragHandlerType aType )
    {
        foreach( RockDragHandlerInfo lInfo in m_ListDragType )
        {
            if ( lInfo.m_Type == aType )
            {
                lInfo.m_IsEnable = false;
                break;
            }
        }

        // If another entry is still enabled, its values take over here; otherwise the defaults
        // come back.
        SetDrag();
    }

    private void SetDrag()
    {
        bool lIsDragSet = false;

        // The break stops at the first enabled entry. Example: with both types on, LIQUID_POOL's
        // values apply and MOUSE_DRAG's are ignored until LIQUID_POOL is disabled.
        foreach( RockDragHandlerInfo lInfo in m_ListDragType )
        {
            if ( lInfo.m_IsEnable == true )
            {
                ApplyDrag( lInfo.m_DragValue, lInfo.m_DragAngularValue );
                lIsDragSet = true;
                break;
            }
        }

        if ( lIsDragSet == false )
        {
            ApplyDrag( m_DefaultDragValue, m_DefaultDragAngularValue );
        }
    }

    private void ApplyDrag( float aDragValue, float aDragAngularValue )
    {
        // Uses the legacy rigidbody shortcut, so the component must already be attached to this
        // GameObject.
        rigidbody.drag          = aDragValue;
        rigidbody.angularDrag   = aDragAngularValue;
    }

    private void OnGUI()
    {
        if ( m_DebugDisplay == true )
        {
            // Debug labels are stacked 50 pixels apart: the Rigidbody line at y=200, LIQUID_POOL
            // at 250, MOUSE_DRAG at 300.
            Vector2 lGUIPosDebug = new Vector2( 350.0f, 200.0f );

            GUI.Label( new Rect( lGUIPosDebug.x, lGUIPosDebug.y, 400, 50 ), "Rock [D=" + rigidbody.drag + " DA=" + rigidbody.angularDrag + "]" );
            lGUIPosDebug = new Vector2( lGUIPosDebug.x, lGUIPosDebug.y + 50.0f );

            foreach( RockDragHandlerInfo lInfo in m_ListDragType )
            {
                string lDebugLabel = "Rock Drag :: [type=" + lInfo.m_Type.ToString() + " A= " + lInfo.m_IsEnable + " D=" + lInfo.m_DragValue + " DA=" + lInfo.m_DragAngularValue + "]";
                GUI.Label( new Rect( lGUIPosDebug.x, lGUIPosDebug.y, 400, 50 ), lDebugLabel );

                lGUIPosDebug = new Vector2( lGUIPosDebug.x, lGUIPosDebug.y + 50.0f );
            }
        }
    }

    public void ResetVelocity()
    {
        // Clears linear velocity only; angular velocity is not touched.
        rigidbody.velocity = Vector3.zero;
    }
}

/// <summary>
/// Mutable per-source record; RockDragHandler edits its fields in place.
/// </summary>
public class RockDragHandlerInfo
{
    public float                m_DragValue         = 0.0f;
    public float                m_DragAngularValue  = 0.0f;
    public RockDragHandlerType  m_Type;
    public bool                 m_IsEnable          = false;

    /// <summary>
    /// Sets the type and resets the other fields to the same values as their initializers:
    /// disabled, zero drag.
    /// </summary>
    public RockDragHandlerInfo( RockDragHandlerType aType )
    {
        m_Type              = aType;
        m_DragValue         = 0.0f;
        m_DragAngularValue  = 0.0f;
        m_IsEnable          = false;
    }
}
