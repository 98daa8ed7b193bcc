/*
 * An animator state behaviour with no added code, so it keeps StateMachineBehaviour's default
 * callbacks.
 */
using UnityEngine;

public class TestBehavior : StateMachineBehaviour
{
}
