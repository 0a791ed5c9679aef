/*
 * Scans the animator's parameters in order and returns true on the first whose name equals the
 * given one, otherwise false.
 */
using UnityEngine;

public static class AnimatorExtensions {

    public static bool HasParameter(this Animator animator, string parameterName) {
        foreach(AnimatorControllerParameter parameter in animator.parameters)
        {
            if( parameter.name == parameterName)
            {
                return true;
            }
        }
        return false;
    }
}
