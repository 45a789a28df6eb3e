/*
 * Lets the player press, grab, drag and flick a physics rock through pointer callbacks, driven by
 * a state machine. Awake builds the states; OnEnable sets up physics and snap planes, enters Free
 * and registers with RockManager, and OnDisable resets the body and unregisters. A press enters
 * CheckForTouchOrGrab; a drag or the grab delay moves to a follow state, and release returns to
 * Free. Dragging over an Environment-layer object starts a flick, whose impulse is applied when it
 * exits. FixedUpdate runs the current state, then caps velocity.
 */
using System.Collections.Generic;
using UnityEngine;

public class Rock : MonoBehaviour, IAttributed, BelmeZa.IPoolableObject
{
    /// <summary>
    /// Raised by SetRockBehavior with the new flag and this rock; the empty default delegate lets
    /// it be invoked with no listeners.
    /// </summary>
    public System.Action<bool, GameObject> OnSetRockBehavior = delegate { };

    float THROWN_VELOCITY_X_TRESHOLD = 1f;
    float THROWN_VELOCITY_Y_TRESHOLD = 1f;
    public Vector3 m_Scale;
    public string m_RockTemplateId;
    public float m_MaxRockSpeed;
    public float m_MaxFlickForce;
    public float m_TouchForceAmplitude;
    public float m_MaxHoverTimeForFlick;
    public float m_GrabDelay;
    public bool m_Use2dMovement;
    public bool m_EnableZMovement;
    public float m_Spring;
    public float m_Damper;
    public float m_Distance;
    public float m_SelectedDrag;
    public float m_SelectedAngularDrag;
    public bool m_AttachToCenterOfMass;
    public LayerMask m_OnDragRaycastLayerMask;
    public LayerMask m_EnvironmentLayerMask;
    /// <summary>
    /// Z depths of the snap planes; SetupPlanes sorts this list in place on every enable and builds
    /// one plane per entry.
    /// </summary>
    public List<float> m_SnapPlaneDepths = new List<float>();

    Camera m_MainCam;
    Rigidbody m_RigidBody;
    DragJoint m_DragJoint;
    StateMachine m_SM;
    Plane m_Plane;
    List<Plane> m_SnapPlanes = new List<Plane>();
    /// <summary>
    /// Largest half-extent of the collider bounds, used as the sphere-cast radius while following
    /// the cursor so the rock's size is tested, not just a thin ray.
    /// </summary>
    float m_MaxExtends;
    /// <summary>
    /// Camera-to-rock distance captured when FollowCursor starts; the 3D drag keeps the cursor
    /// point at this distance.
    /// </summary>
    float m_Range;
    int m_EnvironmentLayer;
    /// <summary>
    /// Seconds spent in a flick state; the exit handlers use it to decide whether the flick fires
    /// and how strong it is.
    /// </summary>
    float m_HoverTime;
    Vector3 m_DragStartWorldPos;
    Vector3 m_DragEndWorldPos;
    Ray m_DragStartScreenRay;
    Ray m_DragEndScreenRay;
    /// <summary>
    /// Layer restored when a follow state exits, after the rock was moved to layer 2 (Ignore
    /// Raycast) while held.
    /// </summary>
    int m_PreviousLayer;
    /// <summary>
    /// While true, every pointer callback returns at once.
    /// </summary>
    bool m_Attributed;
    float m_ClickTimer;
    RockDragHandler m_RockDragHandler;
    static System.Action<bool, GameObject> sr; 

    void BelmeZa.IPoolableObject.OnEnterPool()
    {
    }

    void BelmeZa.IPoolableObject.OnExitPool()
    {
    }



    /// <summary>
    /// Awake runs before OnEnable, so the states exist when OnEnable calls SetState.
    /// </summary>
    void Awake()
    {
        SetupStateMachine();
    }
    /// <summary>
    /// False makes the body kinematic and disables its collider, then listeners are told.
    /// </summary>
    public void SetRockBehavior(bool aSetActive)
    {
        m_RigidBody.isKinematic = !aSetActive;
        m_RigidBody.collider.enabled = aSetActive;
        OnSetRockBehavior(aSetActive, gameObject);

    }

    /// <summary>
    /// True makes the rock a kinematic trigger; false makes it dynamic again and clears its
    /// velocities so it starts from rest.
    /// </summary>
    public void SetRockOnlyDraggable(bool aSetActive)
    {
        m_RigidBody.isKinematic = aSetActive;

        if(!m_RigidBody.isKinematic)
        {
            m_RigidBody.velocity = Vector3.zero;
            m_RigidBody.angularVelocity = Vector3.zero;
        }

        m_RigidBody.collider.isTrigger = aSetActive;

    }

    public bool IsRockFreeToMove
    {
        get { return IsCurrentState(States.Free); }
    }

    /// <summary>
    /// SetupPhysics runs first because the handlers and OnDisable use the cached rigidbody; planes
    /// are rebuilt on each enable, so depth edits take effect then.
    /// </summary>
    void OnEnable()
    {
        SetupPhysics();
        SetupPlanes();
        SetState(States.Free);

        BelmeZa.MonoSingleton<RockManager>.Instance.RegisterRock(gameObject);
    }

    void SetupStateMachine()
    {
        m_SM = new StateMachine();
        m_SM.AddStates
            (
                States.Invalid
            );

        m_SM.AddStates
            (
                States.Free
            );

        // Each drag or flick state gets enter, fixed-update and exit handlers; Invalid and Free
        // have none.
        m_SM.AddState(States.CheckForTouchOrGrab, StateMachine.TypeActionState.OnEnter, OnEnterCheckForTouchOrGrab);
        m_SM.AddState(States.CheckForTouchOrGrab, StateMachine.TypeActionState.FixedUpdate, OnFixedUpdateCheckForTouchOrGrab);
        m_SM.AddState(States.CheckForTouchOrGrab, StateMachine.TypeActionState.OnExit, OnExitCheckForTouchOrGrab);

        m_SM.AddState(States.FollowCursor, StateMachine.TypeActionState.OnEnter, OnEnterFollowCursor);
        m_SM.AddState(States.FollowCursor, StateMachine.TypeActionState.FixedUpdate, OnFixedUpdateFollowCursor);
        m_SM.AddState(States.FollowCursor, StateMachine.TypeActionState.OnExit, OnExitFollowCursor);

        m_SM.AddState(States.FollowCursor2D, StateMachine.TypeActionState.OnEnter, OnEnterFollowCursor2D);
        m_SM.AddState(States.FollowCursor2D, StateMachine.TypeActionState.FixedUpdate, OnFixedUpdateFollowCursor2D);
        m_SM.AddState(States.FollowCursor2D, StateMachine.TypeActionState.OnExit, OnExitFollowCursor2D);

        m_SM.AddState(States.FollowCursor2DJoint, StateMachine.TypeActionState.OnEnter, OnEnterFollowCursor2DJoint);
        m_SM.AddState(States.FollowCursor2DJoint, StateMachine.TypeActionState.FixedUpdate, OnFixedUpdateFollowCursor2DJoint);
        m_SM.AddState(States.FollowCursor2DJoint, StateMachine.TypeActionState.OnExit, OnExitFollowCursor2DJoint);

        m_SM.AddState(States.Flick, StateMachine.TypeActionState.OnEnter, OnEnterFlick);
        m_SM.AddState(States.Flick, StateMachine.TypeActionState.FixedUpdate, OnFixedUpdateFlick);
        m_SM.AddState(States.Flick, StateMachine.TypeActionState.OnExit, OnExitFlick);

        m_SM.AddState(States.Flick2D, StateMachine.TypeActionState.OnEnter, OnEnterFlick2D);
        m_SM.AddState(States.Flick2D, StateMachine.TypeActionState.FixedUpdate, OnFixedUpdateFlick2D);
        m_SM.AddState(States.Flick2D, StateMachine.TypeActionState.OnExit, OnExitFlick2D);

        SetState(States.Invalid);
    }

    void SetupPhysics()
    {
        m_RigidBody = rigidbody;
        Vector3 extends = m_RigidBody.collider.bounds.extents;
        m_MaxExtends = Mathf.Max(extends.x, extends.y, extends.z);
        // OnDragOver compares this layer index with the object the drag passes over.
        m_EnvironmentLayer = LayerMask.NameToLayer("Environment");

        // The scene must contain an object with this exact name carrying a DragJoint; it is looked
        // up again on every enable.
        m_DragJoint = GameObject.Find("DragSpringJoint").GetComponent<DragJoint>();
    }

    void SetupPlanes()
    {
        m_SnapPlanes.Clear();
        // Sorting ascending means GetNearestPlane, which keeps the first of equally close planes,
        // prefers the lower depth.
        m_SnapPlaneDepths.Sort();

        foreach (var item in m_SnapPlaneDepths)
        {
            // A plane with normal Vector3.back through (0, 0, depth), i.e. the plane z = depth.
            var newPlane = ComputePlane(new Vector3(0f, 0f, item));
            m_SnapPlanes.Add(newPlane);
        }
    }


    void Start()
    {
        m_MainCam = Camera.main;
        m_RockDragHandler = GetComponent<RockDragHandler>();
    }

    void OnDisable()
    {
        // Switching to Invalid ends any drag or flick before the body is reset to a dynamic,
        // solid, still, unrotated rock with input re-enabled.
        SetState(States.Invalid);

        m_RigidBody.isKinematic = false;
        m_RigidBody.collider.enabled = true;
        m_RigidBody.collider.isTrigger = false;

        // Unregisters only while the manager instance exists.
        if(BelmeZa.MonoSingleton<RockManager>.IsInstantiated)
        {
            BelmeZa.MonoSingleton<RockManager>.Instance.UnregisterRock(gameObject);
        }
        m_RigidBody.velocity = Vector3.zero;
        m_RigidBody.angularVelocity = Vector3.zero;
        transform.rotation = Quaternion.identity;
        m_Attributed = false;
    }

    void FixedUpdate()
    {
        m_SM.SMFixedUpdate();

        LimitVelocity();
    }

    void OnEnterCheckForTouchOrGrab()
    {
        m_ClickTimer = 0;
    }

    /// <summary>
    /// Holding still past m_GrabDelay also counts as a grab; with a delay of 0.2 and a 0.02 step
    /// that is ten fixed steps.
    /// </summary>
    void OnFixedUpdateCheckForTouchOrGrab()
    {
        m_ClickTimer += Time.fixedDeltaTime;

        if (m_ClickTimer >= m_GrabDelay)
        {
            SetState(m_Use2dMovement ? States.FollowCursor2DJoint : States.FollowCursor);
        }
    }

    void OnExitCheckForTouchOrGrab()
    {
        // Only a press that ends by returning to Free, before any grab began, gives this tap push.
        if (m_SM.NextState == (int)States.Free)
        {
            Vector3 force = m_MainCam.transform.forward;
            // Zeroing y before normalizing makes the push horizontal with size
            // m_TouchForceAmplitude whatever the camera pitch; a camera looking straight down
            // gives a zero vector and so no push.
            force.y = 0;
            force.Normalize();
            m_RigidBody.AddForceAtPosition(m_TouchForceAmplitude * force, m_RigidBody.position, ForceMode.Impulse);
        }
    }

    void OnEnterFollowCursor()
    {
        m_Range = Vector3.Distance(m_MainCam.transform.position, transform.position);
        // Kinematic so that MovePosition places the rock directly each step.
        m_RigidBody.isKinematic = true;
        m_PreviousLayer = gameObject.layer;
        gameObject.layer = 2;
    }

    void OnFixedUpdateFollowCursor()
    {
        Vector3 mouseInWorld = m_MainCam.ScreenToWorldPoint(new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, m_Range));

        Vector3 camToMouseInWorld = mouseInWorld - m_MainCam.transform.position;

        float prevDistance = camToMouseInWorld.magnitude;

        RaycastHit raycastHit;
        Ray camToMouseInWorldRay = new Ray(m_MainCam.transform.position, camToMouseInWorld);
        // If the camera-to-cursor ray meets nothing in the environment mask within 1000 units, the
        // rock stays where it is.
        if (!Physics.Raycast(camToMouseInWorldRay, 1000f, m_EnvironmentLayerMask))
        {
            m_RigidBody.MovePosition(m_RigidBody.position);
        }

        else
        {
            // A sphere the rock's size is cast toward the cursor; if it touches something on the
            // drag mask, the contact point replaces the cursor point, unless the environment
            // blocks the way back to the camera, in which case the rock stays put.
            if (Physics.SphereCast(camToMouseInWorldRay, m_MaxExtends, out raycastHit, prevDistance, m_OnDragRaycastLayerMask))
            {
                Vector3 hitPoint = camToMouseInWorldRay.GetPoint(raycastHit.distance);
                Vector3 camToMouseHit = m_MainCam.transform.position - hitPoint;
                float hitDistance = camToMouseHit.magnitude;

                camToMouseHit.Normalize();

                Ray hitToCamPos = new Ray(hitPoint, camToMouseHit);
                if (!Physics.Raycast(hitToCamPos, out raycastHit, hitDistance, m_EnvironmentLayerMask))
                {
                    mouseInWorld = hitPoint;
                }
                else
                {
                    mouseInWorld = m_RigidBody.position;
                }
            }

            m_RigidBody.MovePosition(mouseInWorld);
        }
    }

    void OnExitFollowCursor()
    {
        m_RigidBody.isKinematic = false;
        gameObject.layer = m_PreviousLayer;
    }

    void OnEnterFollowCursor2D()
    {
        m_RigidBody.isKinematic = true;

        m_Plane = ComputePlane(transform.position);

        m_PreviousLayer = gameObject.layer;
        gameObject.layer = 2;
    }

    void OnFixedUpdateFollowCursor2D()
    {
        // The touch position is clamped to the screen before building the ray.
        Ray camToMouseInWorldRay = m_MainCam.ScreenPointToRay(new Vector3(Mathf.Clamp(UICamera.lastTouchPosition.x, 0f, Screen.width), Mathf.Clamp(UICamera.lastTouchPosition.y, 0f, Screen.height), 0));

        float hitDistance;

        // m_Plane was fixed through the rock's position on entry, so the rock is dragged at that
        // z.
        if (!m_Plane.Raycast(camToMouseInWorldRay, out hitDistance))
        {
            Logger.Log.Error("The raycast is not intersecting the plane");
            return;
        }

        if (!Physics.Raycast(camToMouseInWorldRay, 1000f, m_EnvironmentLayerMask))
        {
            m_RigidBody.MovePosition(m_RigidBody.position);
        }

        else
        {
            Vector3 mouseInWorld = camToMouseInWorldRay.GetPoint(hitDistance);

            RaycastHit raycastHit;
            if (Physics.SphereCast(camToMouseInWorldRay, m_MaxExtends, out raycastHit, hitDistance, m_OnDragRaycastLayerMask))
            {
                // With Z movement off, an obstacle in the way freezes the rock for this step.
                if (!m_EnableZMovement)
                {
                    return;
                }

                Vector3 hitPoint = camToMouseInWorldRay.GetPoint(raycastHit.distance);
                Vector3 camToMouseHit = m_MainCam.transform.position - hitPoint;
                float hitToCameraDistance = camToMouseHit.magnitude;

                camToMouseHit.Normalize();

                Ray hitToCamPos = new Ray(hitPoint, camToMouseHit);
                if (!Physics.Raycast(hitToCamPos, out raycastHit, hitToCameraDistance, m_EnvironmentLayerMask))
                {
                    mouseInWorld = hitPoint;
                    // With Z movement on, the drag plane moves to the contact depth, so later
                    // steps drag at the new z.
                    m_Plane.SetNormalAndPosition(m_Plane.normal, mouseInWorld);
                }
                else
                {
                    mouseInWorld = m_RigidBody.position;
                }
            }
            m_RigidBody.MovePosition(mouseInWorld);
        }
    }

    void OnExitFollowCursor2D()
    {
        m_RigidBody.isKinematic = false;
        gameObject.layer = m_PreviousLayer;
    }

    void OnEnterFollowCursor2DJoint()
    {
        Vector3 worldContactPoint;

        // Attaching at the centre of mass turns gravity off and freezes rotation while held;
        // otherwise the joint takes the point hit by the last UI raycast.
        if (m_AttachToCenterOfMass)
        {
            worldContactPoint = m_RigidBody.worldCenterOfMass;
            m_RigidBody.useGravity = false;
            m_RigidBody.freezeRotation = true;
        }
        else
        {
            worldContactPoint = UICamera.lastHit.point;
        }

        // With no snap planes, this is the plane through the contact point.
        m_Plane = GetNearestPlane(worldContactPoint);

        m_DragJoint.Attach(m_RigidBody, worldContactPoint, m_AttachToCenterOfMass, m_Spring, m_Damper, m_Distance);

        if(m_RockDragHandler != null)
        {
            m_RockDragHandler.EnableDrag(RockDragHandlerType.MOUSE_DRAG, m_SelectedDrag, m_SelectedAngularDrag);
            // RockHeld is raised only when a RockDragHandler is present.
            BelmeZa.MonoSingleton<RockManager>.Instance.RockHeld.Invoke(gameObject);
        }
    }

    void OnFixedUpdateFollowCursor2DJoint()
    {
        Ray camToMouseInWorldRay = UnityEngine.Camera.main.ScreenPointToRay(GetClampedLastTouchPos());
        float hitDistance;
        m_Plane.Raycast(camToMouseInWorldRay, out hitDistance);

        // Check there's nothing in the way for the case of stack of dices and dragging the top most one in the stack
        RaycastHit raycastHit;
        // The ray is cut at the current plane's distance, so only environment objects in front of
        // that plane switch the drag depth.
        if (Physics.Raycast(camToMouseInWorldRay, out raycastHit, hitDistance, m_EnvironmentLayerMask))
        {
            // Get the nearest plane for the dragged item
            m_Plane = GetNearestPlane(raycastHit.point);

            // A dice in the way, jump onto it
            m_Plane.Raycast(camToMouseInWorldRay, out hitDistance);
        }
        Vector3 mouseInWorld = camToMouseInWorldRay.GetPoint(hitDistance);

        m_DragJoint.MoveTo(mouseInWorld);
    }

    /// <summary>
    /// Starts from the plane through aPt and picks the snap plane with the smallest absolute
    /// distance; with depths 0 and 2 and a point at z 1.5, the distances are 1.5 and 0.5, so z = 2
    /// wins.
    /// </summary>
    Plane GetNearestPlane(Vector3 aPt)
    {
        Plane retPlane = ComputePlane(aPt);

        float prevDist = float.PositiveInfinity;
        foreach (var item in m_SnapPlanes)
        {
            float dist = Mathf.Abs(item.GetDistanceToPoint(aPt));
            if (dist < prevDist)
            {
                prevDist = dist;
                retPlane = item;
            }
        }

        return retPlane;
    }

    void OnExitFollowCursor2DJoint()
    {
        m_DragJoint.Detach(m_RigidBody);

        if(m_RockDragHandler != null)
        {
            m_RockDragHandler.DisableDrag(RockDragHandlerType.MOUSE_DRAG);
        }
        // Gravity and rotation are restored on every exit, whether or not attaching disabled them.
        m_RigidBody.useGravity = true;
        m_RigidBody.freezeRotation = false;
        
        // fix for weird behavior of dragged dices in 3d mode
        Vector3 newVelocity = m_RigidBody.velocity;
        // Only z is cleared, so the release keeps its X and Y speed.
        newVelocity.z = 0f;
        m_RigidBody.velocity = newVelocity;

        // Raised on every exit from the joint drag, including a plain release.
        BelmeZa.MonoSingleton<RockManager>.Instance.RockThrown.Invoke(gameObject);
    }

    void OnEnterFlick()
    {
        m_HoverTime = 0;
    }

    void OnFixedUpdateFlick()
    {
        m_HoverTime += Time.fixedDeltaTime;
        // Staying past the hover limit cancels the flick: the state returns to Free and the exit
        // handler sees the limit reached, so no impulse.
        if (m_HoverTime >= m_MaxHoverTimeForFlick)
        {
            SetState(States.Free);
        }
    }

    void OnExitFlick()
    {
        // Force is the inverse of hover time, capped: at 0.1 s with a cap of 20 the force is 10;
        // at 0.02 s, 50 is capped to 20. Zero time uses the cap directly.
        if (m_HoverTime < m_MaxHoverTimeForFlick)
        {

            float flickForce = 0;
            if (m_HoverTime == 0f)
            {
                flickForce = m_MaxFlickForce;
            }
            else
            {
                flickForce = Mathf.Min(1f / m_HoverTime, m_MaxFlickForce);
            }

            // Direction runs from the world point recorded in OnDragOver to the one recorded in
            // OnDragOut.
            Vector3 flickDir = m_DragEndWorldPos - m_DragStartWorldPos;
            flickDir.Normalize();
            flickDir = flickForce * flickDir;

            m_RigidBody.AddForceAtPosition(flickDir, m_RigidBody.position, ForceMode.Impulse);

            BelmeZa.MonoSingleton<RockManager>.Instance.RockThrown.Invoke(gameObject);
        }
    }

    void OnEnterFlick2D()
    {
        m_HoverTime = 0;
        m_Plane = ComputePlane(transform.position);
    }

    void OnFixedUpdateFlick2D()
    {
        m_HoverTime += Time.fixedDeltaTime;
        if (m_HoverTime >= m_MaxHoverTimeForFlick)
        {
            SetState(States.Free);
        }
    }

    void OnExitFlick2D()
    {
        if (m_HoverTime < m_MaxHoverTimeForFlick)
        {
            float hitDistance;

            // Both screen rays are projected onto the plane through the rock at flick start; a
            // miss logs an error and skips the impulse and the RockThrown event.
            if (!m_Plane.Raycast(m_DragStartScreenRay, out hitDistance))
            {
                Logger.Log.Error("The start drag raycast is not intersecting the plane");
                return;
            }

            Vector3 dragStartPosInWorld = m_DragStartScreenRay.GetPoint(hitDistance);

            if (!m_Plane.Raycast(m_DragEndScreenRay, out hitDistance))
            {
                Logger.Log.Error("The en drag raycast is not intersecting the plane");
                return;
            }

            Vector3 dragEndPosInWorld = m_DragEndScreenRay.GetPoint(hitDistance);

            Vector3 flickDir = dragEndPosInWorld - dragStartPosInWorld;
            float deltaDist = flickDir.magnitude;
            // Force is the projected drag length per second of hover, capped: 0.5 units over 0.1 s
            // gives 5.
            float flickForce = m_HoverTime == 0f ? m_MaxFlickForce : Mathf.Min(deltaDist / m_HoverTime, m_MaxFlickForce);
            flickDir.Normalize();
            flickDir = flickForce * flickDir;
            m_RigidBody.AddForce(flickDir, ForceMode.Impulse);

            BelmeZa.MonoSingleton<RockManager>.Instance.RockThrown.Invoke(gameObject);
        }
    }

    void OnDragOver(GameObject aObj)
    {
        // A drag that passes over the rock itself, or over any object while the rock is
        // attributed, is ignored.
        if (aObj == gameObject || m_Attributed)
        {
            return;
        }

        if (m_EnvironmentLayer == aObj.layer)
        {
            m_DragStartWorldPos = UICamera.lastWorldPosition;
            m_DragStartScreenRay = UICamera.currentRay;
            SetState(m_Use2dMovement ? States.Flick2D : States.Flick);
        }
    }

    void OnDrag(Vector2 aDragDelta)
    {
        if (m_Attributed)
        {
            return;
        }

        // Any drag movement during the grab delay starts the follow state at once.
        if (IsCurrentState(States.CheckForTouchOrGrab))
        {
            SetState(m_Use2dMovement ? States.FollowCursor2DJoint : States.FollowCursor);
        }
    }

    void OnDragOut(GameObject aObj)
    {
        if (m_Attributed)
        {
            return;
        }

        // The end point is recorded only during a flick; the switch to Free runs the flick's exit,
        // which applies the impulse.
        if (IsCurrentState(States.Flick2D) || IsCurrentState(States.Flick))
        {
            m_DragEndWorldPos = UICamera.lastWorldPosition;
            m_DragEndScreenRay = UICamera.currentRay;
            SetState(States.Free);
        }
    }

    void OnPress(bool aIsDown)
    {
        if (m_Attributed)
        {
            return;
        }

        // Pressing starts the grab check; releasing returns to Free from any state, ending a drag
        // or flick.
        if (aIsDown)
        {
            SetState(States.CheckForTouchOrGrab);
        }
        else
        {
            SetState(States.Free);
        }
    }

    void SetState(States aState)
    {
        m_SM.SetState(aState);
    }

    bool IsCurrentState(States aState)
    {
        return aState == CurrentState();
    }

    States CurrentState()
    {
        return (States)m_SM.CurrentState;
    }

    Plane ComputePlane(Vector3 aPos)
    {
        // Normal Vector3.back makes every plane one of constant z, parallel to the XY plane.
        return new Plane(Vector3.back, aPos);
    }

    Vector2 GetClampedLastTouchPos()
    {
        // Clamping keeps the drag ray within the screen when the pointer leaves it.
        Vector2 lastTouchPos = UICamera.lastTouchPosition;

        lastTouchPos.x = Mathf.Clamp(lastTouchPos.x, 0, Screen.width);
        lastTouchPos.y = Mathf.Clamp(lastTouchPos.y, 0, Screen.height);

        return lastTouchPos;
    }

    void LimitVelocity()
    {
        // Kinematic bodies are skipped because their motion comes from MovePosition or the joint.
        if (m_RigidBody.isKinematic)
        {
            return;
        }

        Vector3 currentVelocity = m_RigidBody.velocity;
        // Speed above the cap is scaled down keeping the direction: a cap of 10 and velocity (0,
        // 20, 0) give (0, 10, 0).
        if (currentVelocity.sqrMagnitude > m_MaxRockSpeed * m_MaxRockSpeed)
        {
            currentVelocity.Normalize();
            currentVelocity = m_MaxRockSpeed * currentVelocity;
        }

        if (!m_EnableZMovement)
        {
            // With Z movement off, any z speed is removed so the rock stays in its XY plane.
            currentVelocity.z = 0;
        }

        // The velocity is written back only when the cap or the z rule changed it.
        if (currentVelocity != m_RigidBody.velocity)
        {
            m_RigidBody.velocity = currentVelocity;
        }
    }

    public void AddForce(Vector3 aForce, ForceMode aForceMode)
    {
        m_RigidBody.AddForce(aForce, aForceMode);
    }

    public bool IsAttributed
    {
        get { return m_Attributed; }
        set { m_Attributed = value; }
    }

    /// <summary>
    /// The state machine stores these as ints; CurrentState casts them back.
    /// </summary>
    enum States
    {
        Invalid,
        Free,
        CheckForTouchOrGrab,
        FollowCursor,
        FollowCursor2D,
        FollowCursor2DJoint,
        Flick,
        Flick2D
    }
}
