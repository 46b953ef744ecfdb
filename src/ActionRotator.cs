/*
 * Rotates its transform either continuously or each time an outside caller invokes Rotate. With
 * smoothTransition, each Rotate call tweens toward a random rotation and Update does nothing.
 * Without it, constantRotation makes Update spin the object about an axis chosen on enable, and
 * Rotate re-rolls the per-frame speed used in beat mode. Otherwise Rotate snaps the object to a
 * random angle.
 */
using UnityEngine;
using DG.Tweening;

public class ActionRotator : MonoBehaviour
{
    public class Vars
    {
        public float value;
    }


    private DG.Tweening.Tween tween;

    public DG.Tweening.Ease ease;

    public bool constantRotation = false;
    public bool constantRotationX = false;
    public bool constantRotationY = false;
    public bool constantRotationZ = true;

    public bool reactOnBeats = true;
    public bool smoothTransition = true;
    public RangeFloat actionRotationDuration = new RangeFloat(0.5f, 2f);
    public RangeFloat rotationSpeed = new RangeFloat(-2f, 2f);
    public RangeFloat rotationOnBeat = new RangeFloat(-360f, 360f);

    public Vector3 rotationAxis = Vector3.up;

    private float actualRotationSpeed;
    private Vector3 constantRotationAxis;
    private float constantRotationSpeed;

    //pick the constant rotation axis and speed on enable
    private void OnEnable()
    {
        // Axis and speed are rolled once per enable and are only used by Update's constant mode.
        constantRotationAxis = CommonFunction.RandomAxis(constantRotationX, constantRotationY, constantRotationZ);
        constantRotationSpeed = rotationSpeed.Random(0);

        
    }

    //doesnt do anything in smooth transition mode only in constant move mode on update

    private void Update()
    {
        if (!smoothTransition)
        {
            if (constantRotation)
            {
                if (reactOnBeats)
                {
                    // Beat mode adds actualRotationSpeed degrees on every frame, without
                    // deltaTime. The value stays 0, so nothing turns, until Rotate first sets it.
                    transform.Rotate(constantRotationAxis, actualRotationSpeed);
                }
                else
                {
                    // Without beats, the speed is multiplied by deltaTime, so it means degrees per
                    // second.
                    transform.Rotate(constantRotationAxis, constantRotationSpeed * Time.deltaTime);
                }              
            }           
        }       
    }

    //start rotating the object
    public void Rotate(float lastTimeDistance = -1)
    {
        if (!enabled)
        {
            return;
        }

        if (!reactOnBeats)
        {
            return;
        }

        //stop the last tween
        tween.Complete();
        DG.Tweening.DOTween.Kill(tween);

        if (smoothTransition)
        {
            // The object's rotation carries rotationAxis into world space, and a random angle
            // scales it. DORotate reads the result as Euler angles: with identity rotation, axis
            // up and a roll of 90, the target is (0, 90, 0).
            Vector3 axis = (transform.rotation * rotationAxis) * rotationOnBeat.Random(0);

            // A lastTimeDistance of -1, the default, means a random duration is taken from
            // actionRotationDuration.
            tween = transform.DORotate(axis, lastTimeDistance == -1 ? actionRotationDuration.Random(0) : lastTimeDistance).SetEase(ease);
        }
        else if(constantRotation)
        {
            actualRotationSpeed = rotationSpeed.Random(0);
           
        }
        else
        {
            // Sets an absolute rotation about rotationAxis, replacing the current rotation rather
            // than adding to it.
            transform.rotation = Quaternion.AngleAxis(rotationOnBeat.Random(0), rotationAxis);
        }
    }      
}
