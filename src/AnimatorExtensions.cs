using UnityEngine;

public static class AnimatorExtensions {

    public static bool HasParameter(this Animator a, string parameterName) {
        // Linear scan over the parameters, comparing names case-sensitively.
        foreach(AnimatorControllerParameter i in a.parameters)
        {
            if( i.name == parameterName)
            {
                return true;
            }
        }
        return false;
    }
}
