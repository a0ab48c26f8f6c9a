// Stand-in for Unity's animation types (Animator, Animation, AnimationClip, RotationConstraint):
// they store the parameters and clips the game sets and animate nothing. Written from the game's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    public class AnimationClip : Object
    {
        // Seconds; a blank placeholder clip lasts 0 unless the scene sets it.
        public float length { get; set; }
    }

    public class Animator : Behaviour
    {
        readonly List<AnimatorControllerParameter> _parameters = new List<AnimatorControllerParameter>();
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public float speed = 1;

        // The controller's parameters: the ones the scene declares, plus every one the game has set.
        public AnimatorControllerParameter[] parameters
        {
            get { return _parameters.ToArray(); }
            set
            {
                _parameters.Clear();
                _parameters.AddRange(value);
            }
        }

        public void SetBool(string name, bool value)
        {
            // An undeclared name is added as a new parameter, while Unity adds no parameters at
            // runtime and logs that the parameter does not exist.
            Declare(name, AnimatorControllerParameterType.Bool);
            _bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }

        public void SetTrigger(string name)
        {
            Declare(name, AnimatorControllerParameterType.Trigger);
            // Nothing consumes the trigger here, so it stays set until ResetTrigger, while in
            // Unity a transition that uses the trigger clears it.
            _bools[name] = true;
        }

        public void ResetTrigger(string name)
        {
            Declare(name, AnimatorControllerParameterType.Trigger);
            _bools[name] = false;
        }

        public void SetFloat(string name, float value)
        {
            Declare(name, AnimatorControllerParameterType.Float);
            _floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return _floats.TryGetValue(name, out value) ? value : 0;
        }

        void Declare(string name, AnimatorControllerParameterType type)
        {
            foreach (var p in _parameters)
                if (p.name == name)
                    return;
            _parameters.Add(new AnimatorControllerParameter { name = name, type = type });
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;

        public bool Play()
        {
            return clip != null;
        }
    }
}

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform;
        public float weight;
    }

    public class RotationConstraint : Behaviour
    {
        readonly List<ConstraintSource> _sources = new List<ConstraintSource>();

        public int AddSource(ConstraintSource source)
        {
            _sources.Add(source);
            return _sources.Count - 1;
        }
    }
}
