/*
 * Holds a two-joint spring chain for dragging a rigidbody. Attach configures both joints and
 * places them at the grab point. MoveTo moves only the root, so the body follows through the
 * springs. Detach releases the body.
 */
using UnityEngine;

public class DragJoint : MonoBehaviour
{
    public SpringJoint m_RootJoint;
    public SpringJoint m_AnchorJoint;
    public Collider m_AnchorJointCollider;

    /* Note that we instantiate joints with their root on the anchor position,
       and not on rbody. That's because a 0-distance SpringJoint has 0 error, 
       which allows chaining multiple spring joints with very stable behavior.*/

    public void Attach(Rigidbody aRigidbody, Vector3 aWorldPos, bool aAttachToCenterOfMass, float aSpring, float aDamper, float aDistance)
    {
        m_RootJoint.spring = aSpring;
        m_RootJoint.damper = aDamper;
        m_AnchorJoint.spring = aSpring;
        m_AnchorJoint.damper = aDamper;
        m_AnchorJoint.maxDistance = aDistance;

        m_RootJoint.transform.position = aWorldPos;
        m_AnchorJoint.transform.position = aWorldPos;

        // The chain runs from the root joint, to the anchor joint's own rigidbody, to the dragged
        // body.
        m_RootJoint.connectedBody = m_AnchorJoint.rigidbody;
        m_AnchorJoint.connectedBody = aRigidbody;

        m_AnchorJoint.autoConfigureConnectedAnchor = false;
        m_AnchorJoint.anchor = Vector3.zero;

        // With aAttachToCenterOfMass the body is pulled at its centerOfMass; otherwise it is
        // pulled at the grab point converted into the body's local space.
        if (aAttachToCenterOfMass)
        {
            m_AnchorJoint.connectedAnchor = aRigidbody.centerOfMass;
        } 
        else 
        {
            m_AnchorJoint.connectedAnchor = aRigidbody.transform.InverseTransformPoint(aWorldPos);
        }

        m_RootJoint.anchor = Vector3.zero;
        m_RootJoint.autoConfigureConnectedAnchor = false;
        m_RootJoint.connectedAnchor = Vector3.zero;

        if (m_AnchorJointCollider != null)
        {
            m_AnchorJointCollider.enabled = true;
        }
    }

    public void Detach(Rigidbody aRigidBody)
    {
        // Detaches only when the joint holds this exact body; the spring settings are left
        // unchanged.
        if (m_AnchorJoint.connectedBody == aRigidBody)
        {
            m_AnchorJoint.connectedBody = null;

            if (m_AnchorJointCollider != null)
            {
                m_AnchorJointCollider.enabled = false;
            }
        }
    }

    public void MoveTo(Vector3 aWorldPos)
    {
        m_RootJoint.transform.position = aWorldPos;
    }
}
