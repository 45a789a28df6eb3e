/*
 * Builds a rectangular floor from a center piece and four surrounding strips, and reshapes it from
 * the active decor. Start subscribes to DecorLogic.OnDecorChanged and OnDestroy removes it. A
 * liquid-pool decor sets the liquid flag, lays out the center from the pool's hole position, scale
 * and rotation, enables the hole and passes on the drown drag values. Any other decor only
 * disables the hole. Both cases then hand the decor to the center controller's pool trigger.
 */
using com.garrarel.dinotrux.decor;
using UnityEngine;

public class FloorPlayArea : MonoBehaviour
{
    public Vector2 m_SizeFloor;
    public float m_ForceY;
    public float m_ForceLiquidOffsetY;
    public Transform m_FloorLeft;
    public Transform m_FloorRight;
    public Transform m_FloorTop;
    public Transform m_FloorBottom;
    public Transform m_FloorCenter;
    public FloorPlayAreaCenter m_FloorCenterController;

    /// <summary>
    /// Set in OnDecorChanged before SetCenterTransform runs, because the layout reads it to pick
    /// the center's Y offset.
    /// </summary>
    private bool m_IsLiquidEnabled;

    public DecorLogic m_DecorLogic;

    private void Start()
    {
        m_DecorLogic.OnDecorChanged += OnDecorChanged;
        m_FloorCenterController.SetHoleEnabled(false);
    }

    private void OnDestroy()
    {
        m_DecorLogic.OnDecorChanged -= OnDecorChanged;
    }

    private void OnDecorChanged()
    {
        if (m_DecorLogic.DecorType == EDecorType.LiquidPool)
        {
            m_IsLiquidEnabled = true;
            TDecorLiquidPool lLiquidPoolDecor = (TDecorLiquidPool)m_DecorLogic.Decor;
            
            SetCenterTransform(lLiquidPoolDecor.holePosition, lLiquidPoolDecor.holeScale, lLiquidPoolDecor.holeRotation);
            m_FloorCenterController.SetHoleEnabled(true);
            SetPoolSinkTriggerValue(lLiquidPoolDecor.drownDrag, lLiquidPoolDecor.drownDragAngular);
        }
        else
        {
            m_IsLiquidEnabled = false;
            m_FloorCenterController.SetHoleEnabled(false);
        }
        
        m_FloorCenterController.SetPoolTriggerToDecor(m_DecorLogic);
    }

    private void SetCenterTransform(com.garrarel.dinotrux.common.Vector3Dino aPosition, com.garrarel.dinotrux.common.Vector3Dino aScale, com.garrarel.dinotrux.common.Vector3Dino aRotation)
    {
        SetCenterTransform(aPosition.ToVector3(), aScale.ToVector3(), aRotation.ToVector3());
    }

    public void SetCenterTransform(Vector3 aPosition, Vector3 aScale, Vector3 aRotation)
    {
        // Only the Y angle is kept, so the floor turns around the vertical axis and any X or Z
        // rotation is dropped.
        SetCenterTransform(aPosition, aScale, Quaternion.Euler(0f, aRotation.y, 0f));
    }

    public void SetCenterTransform(Vector3 aPosition, Vector3 aScale, Quaternion aRotation)
    {
        // Rotation and position go on this whole object, so the strips, placed locally with
        // identity rotation, turn with it. The given Y position is replaced by m_ForceY.
        transform.rotation = aRotation;
        transform.localPosition = new Vector3(aPosition.x, m_ForceY, aPosition.z);


        if (m_IsLiquidEnabled)
        {
            // The liquid offset is divided by the center's Y scale; an offset of 0.5 with scale.y
            // 2 passes 0.25.
            m_FloorCenterController.SetYOffset(m_ForceLiquidOffsetY / aScale.y);
        }
        else
        {
            m_FloorCenterController.SetYOffset(0f);
        }

        m_FloorCenter.localScale = aScale;
        m_FloorCenter.localRotation = Quaternion.identity;

        // left and right
        // -----------------------------------------------------
        m_FloorLeft.localRotation = Quaternion.identity;
        // Each side strip is half the width the center leaves free, centered in that gap. With
        // m_SizeFloor.x 10 and aScale.x 4, each strip is 3 wide at x ±3.5, covering 2 to 5 on each
        // side.
        float lFloorLeftAdjustment = (m_SizeFloor.x - aScale.x) / 2f;
        float lxPosFLoor = lFloorLeftAdjustment / 2f + aScale.x / 2f;

        m_FloorLeft.localScale = new Vector3(lFloorLeftAdjustment, aScale.y, aScale.z);
        m_FloorLeft.localPosition = new Vector3(-lxPosFLoor, 0f, 0f);


        m_FloorRight.localRotation = Quaternion.identity;
        m_FloorRight.localScale = new Vector3((m_SizeFloor.x - aScale.x) / 2f, aScale.y, aScale.z);
        m_FloorRight.localPosition = new Vector3(lxPosFLoor, 0f, 0f);


        // top and bottom
        // -----------------------------------------------------
        float lFloorTopAdjustment = (m_SizeFloor.y - aScale.z) / 2f;
        // m_SizeFloor.y is the depth along Z. Top and bottom span the full floor width while the
        // side strips only span the center's depth, so the five pieces tile the rectangle. With
        // depth 8 and aScale.z 2 they are 3 deep at z ±2.5.
        float lzPosFloor = lFloorTopAdjustment / 2f + aScale.z / 2f;

        m_FloorTop.localRotation = Quaternion.identity;
        m_FloorTop.localScale = new Vector3(m_SizeFloor.x, aScale.y, lFloorTopAdjustment);
        m_FloorTop.localPosition = new Vector3(0, 0, lzPosFloor);


        m_FloorBottom.localRotation = Quaternion.identity;
        m_FloorBottom.localScale = new Vector3(m_SizeFloor.x, aScale.y, (m_SizeFloor.y - aScale.z) / 2f);
        m_FloorBottom.localPosition = new Vector3(0, 0, -lzPosFloor);
    }

    public void SetPoolSinkTriggerValue(float aDrag, float aDragAngular)
    {
        m_FloorCenterController.SetPoolSinkTriggerValue(aDrag, aDragAngular);
    }
}
