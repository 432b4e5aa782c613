/*
 * The Up and Down arrows apply torque around the local X axis. The scaled and clamped angular
 * velocity then drives the shader's _MotionAmount property each frame.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    static class Uniforms
    {
        /// <summary>
        /// Caches the property ID so the string is not looked up every frame.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    public float acceleration;
    public Renderer motionVectorRenderer;

    private Rigidbody m_Rigidbody;

    private void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Allows spins up to 100 rad/s.
        m_Rigidbody.maxAngularVelocity = 100;
    }

    private void Update()
    {

        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }

        // Set motion vector shader property
        var currentMotion = -m_Rigidbody.angularVelocity.x / 100f;
        if (motionVectorRenderer)
        {
            // The value is −x/100, clamped to ±0.25. For example, x = −10 gives 0.1, and x = −40
            // gives 0.4, which is clamped to 0.25.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(currentMotion, -0.25f, 0.25f));
        }
    }
}
