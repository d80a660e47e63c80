// Stand-in for UnityEngine.Rigidbody (Unity engine, not available here): moves its object by its
// velocity each physics step; a force changes the velocity by force / mass over the step. No gravity
// (the game moves everything in the screen's plane).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool isKinematic;

        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
    }
}
