// Stand-in for Unity's Input System package, written for this project: PlayerInput sends an
// action to its object's behaviours as the message On<Action>, as in "send messages" mode.
namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        public InputValue(bool isPressed)
        {
            this.isPressed = isPressed;
        }

        public bool isPressed { get; }
    }

    public class PlayerInput : MonoBehaviour
    {
        /// <summary>
        /// Host call: the action happened with its button pressed.
        /// </summary>
        public void Send(string actionName)
        {
            gameObject.SendMessage("On" + actionName, new InputValue(true));
        }
    }
}
