/*
 * Ground movement. Act clamps the input direction, sets the rigidbody's horizontal velocity and
 * yaw, and drives the animator. FixedUpdate can optionally tilt the body to match the ground
 * below. speedMultiplyer is a shared scale that other abilities multiply and divide, so each
 * change must be undone by the inverse factor. Update plays or pauses a move sound based on the
 * distance covered since the previous frame, and deactivation resets the model pose that
 * RotateModel offsets.
 */
using UnityEngine;

public class MoveAbility : PassiveAbility
{
    [Header("Move")]
    public Vector3 moveDirection = Vector3.zero;
    public float speedMultiplyer = 1;
    public bool rotateToGround;
    protected Vector3 moveVelocity;
    public LayerMask layerMask;
    public float moveSpeed = 1;
    public float rotateSpeed = 90;
    public bool rotateZ;
    public float zRotateAngle = 30;
    public float zRotateOffset = 2;
    public bool rotationSlowsAnimation;
    public float maxMoveBackSpeed = 0.3f;
    public float maxUpCoefficient = 0.6f;
    public AudioClip moveSound;

    private float velocity;
    private Vector3 lastPosition;
    private bool moveSoundPlaying;

    protected virtual void FixedUpdate()
    {
        if (rotateToGround)
        {
            RaycastHit hit;
            // The ray starts 0.2 above the body and casts along the body's own down axis for up to
            // 10 units. If it misses, a straight world-down cast of up to 100 units is tried
            // instead.
            var ray = new Ray(animal.transform.position + animal.transform.up * 0.2f, -animal.transform.up);
            if (Physics.Raycast(ray, out hit, 10, layerMask, QueryTriggerInteraction.Ignore))
            {
                // Up and forward ease toward the ground normal at 8 times deltaTime, and the
                // forward pitch is capped at maxUpCoefficient.
                var tempUp = Vector3.Lerp(animal.transform.up, hit.normal, Time.deltaTime * 8);
                var tempForward = Vector3.Lerp(animal.transform.forward, Vector3.Cross(animal.transform.right, hit.normal), Time.deltaTime * 8);
                if (tempForward.y > maxUpCoefficient)
                    tempForward.y = maxUpCoefficient;
                animal.transform.LookAt(animal.transform.position + tempForward, tempUp);
                animal.transform.eulerAngles = animal.transform.eulerAngles.XY();
            }
            else
            {
                ray.direction = Vector3.down;
                if (Physics.Raycast(ray, out hit, 100, layerMask, QueryTriggerInteraction.Ignore))
                {
                    var tempUp = Vector3.Lerp(animal.transform.up, hit.normal, Time.deltaTime * 8);
                    var tempForward = Vector3.Lerp(animal.transform.forward, Vector3.Cross(animal.transform.right, hit.normal), Time.deltaTime * 8);
                    if (tempForward.y > maxUpCoefficient)
                        tempForward.y = maxUpCoefficient;
                    animal.transform.LookAt(animal.transform.position + tempForward, tempUp);
                    animal.transform.eulerAngles = animal.transform.eulerAngles.XY();
                }
            }
        }
    }

    protected virtual void Update()
    {
        if (moveSound != null)
        {
            // Speed is estimated as the distance moved since the last Update divided by
            // refreshTime. Above 0.8 the clip starts, below 0.3 it pauses, and in between the
            // current state is kept.
            velocity = Vector3.Distance(lastPosition, animal.transform.position) / refreshTime;
            if (velocity > 0.8f)
            {
                if (!animal.audioSource.isPlaying)
                {
                    animal.audioSource.clip = moveSound;
                    animal.audioSource.volume = 10;
                    animal.audioSource.Play();
                }
            }
            else if (velocity < 0.3f)
            {
                animal.audioSource.Pause();
            }
        }

        lastPosition = animal.transform.position;

    }

    public override void Act()
    {
        base.Act();

        // Backward input is scaled first, e.g. -1 with maxMoveBackSpeed 0.3 becomes -0.3. After
        // that, inputs longer than 1 are normalized.
        if (moveDirection.z < 0)
            moveDirection.z *= maxMoveBackSpeed;

        if (moveDirection.magnitude > 1)
            moveDirection.Normalize();
        Move();
        UpdateAnimator();
    }

    protected virtual void UpdateAnimator()
    {
        var flyAbility = GetAbility<FlyAbility>();

        float val;

        if (flyAbility)
        {
            // When a FlyAbility exists, flyForward counts as full forward input added to z. A turn
            // input above 0.3 lowers the smoothed value by 0.3, and the same 0.3 is added back
            // when written, so the offset does not accumulate.
            val = Mathf.Lerp(animal.animator.GetFloat("moveForward") -
            (Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0f),
                (flyAbility.flyForward ? 1f : 0f) * speedMultiplyer +
                moveDirection.z, Time.deltaTime * 12);
        }
        else
        {
            val = Mathf.Lerp(animal.animator.GetFloat("moveForward") -
                (Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0f),
                    moveDirection.z * speedMultiplyer, Time.deltaTime * 12);
        }
        animal.animator.SetFloat("moveForward", val + (Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0f));
        animal.animator.SetFloat("rotate", moveDirection.x);

        RotateModel(val);
    }

    protected virtual void Move()
    {
        var c = 1f;
        var forward = animal.transform.forward;
        if (forward.y > 0)
        {
            // While facing uphill, speed drops with body tilt, e.g. a 30 degree tilt gives c = 1 -
            // 30/90 ≈ 0.67.
            c = 1f - (Vector3.Angle(Vector3.up, animal.transform.up) / 90f);
        }
        moveVelocity = animal.transform.forward.XZ().normalized * moveDirection.z * moveSpeed * speedMultiplyer * c;

        // Only horizontal velocity is replaced; the rigidbody's vertical velocity is kept.
        animal.rb.velocity = moveVelocity + animal.rb.velocity.Y();
        animal.transform.eulerAngles += Vector3.up * moveDirection.x * rotateSpeed * refreshTime;
    }

    private void RotateModel(float forward)
    {
        if (forward > 0)
        {
            if (rotateZ)
            {
                var anim = animal.animator.transform;

                // The lean grows with forward speed and turn input, e.g. 30 * 1 * 0.5 gives -15
                // degrees. Adding 360 when the current Z angle is above 180 keeps the Lerp on the
                // short way round.
                var val = -zRotateAngle * forward * moveDirection.x;

                var euler = anim.eulerAngles;
                if (euler.z > 180)
                    val += 360;
                anim.eulerAngles =
                    Vector3.Lerp(anim.eulerAngles,
                        anim.eulerAngles.XY(val),
                        Time.deltaTime * 4);

                float newZ = anim.eulerAngles.z;
                if (newZ > 180)
                    newZ -= 360;
                // The lean, mapped into -180..180, is scaled to a sideways model offset, e.g. -15
                // degrees with the defaults 2/30 gives -1.
                newZ *= zRotateOffset / zRotateAngle;

                anim.localPosition = anim.localPosition.YZ(newZ);
            }
        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        animal.animator.SetInteger("moveType", 0);
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        Transform t = animal.animator.transform;
        t.localRotation = Quaternion.identity;
        t.localPosition = Vector3.zero;
    }
}
