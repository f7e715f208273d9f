/*
 * Polls a Leap Motion Controller each frame and logs every gesture type. Start enables swipe
 * gestures, requires a minimum length of 100 and velocity of 300, and saves that config. A swipe
 * differing from the last stored one is wrapped in SwipeGesture and its direction logged;
 * OnDestroy disposes the controller.
 */
using UnityEngine;
using Leap;

public class SimpleController : MonoBehaviour {

    #region Private property
    private Controller _controller;
    private Frame _frame;
    private SwipeGesture _swipe;
    #endregion


    #region standart methods
    void Start()
    {
        _controller = new Controller();
        _controller.EnableGesture(Gesture.GestureType.TYPE_SWIPE);
        //Configurate
        _controller.Config.SetFloat("Gesture.Swipe.MinLength", 100.0f);
        _controller.Config.SetFloat("Gesture.Swipe.MinVelocity", 300.0f);
        _controller.Config.Save();
    }
    void OnDestroy()
    {
        _controller.Dispose();
    }
    void Update()
    {
        _frame = _controller.Frame();
        for (int i = 0; i < _frame.Gestures().Count; i++)
        {
            Debug.Log(_frame.Gestures()[i].Type);
            if (_frame.Gestures()[i].Type == Gesture.GestureType.TYPE_SWIPE)
            {
                if (_swipe != _frame.Gestures()[i])
                {
                    _swipe = new SwipeGesture(_frame.Gestures()[i]);
                    Debug.Log(_swipe.Direction.ToString());
                }
            }
        }
    }
    #endregion
}
