/*
 * Declares enums, an animatable interface and a generic listener delegate for the DragonBones
 * namespace; several enums give None the value -1, leaving 0 for a real member.
 */
namespace DragonBones
{
    public enum ActionType
    {
        None = -1,
        Play = 0,
    }

    public enum AnimationFadeOutMode
    {
        None = 0,
        SameLayer = 1,
        SameGroup = 2,
        SameLayerAndGroup = 3,
        All = 4,
    }

    public enum ArmatureType
    {
        None = -1,
        Armature = 0,
        MovieClip = 1,
        Stage = 2,
    }

    internal enum BoneTransformDirty
    {
        None = 0,
        Self = 1,
        All = 2,
    }

    public enum BoundingBoxType
    {
        None = -1,
        Rectangle = 0,
        Ellipse = 1,
        Polygon = 2,
    }

    public enum DisplayType
    {
        None = -1,
        Image = 0,
        Armature = 1,
        Mesh = 2,
        BoundingBox = 3,
    }

    public enum EventType
    {
        None = -1,
        Frame = 10,
        Sound = 11,
    }

    /// <summary>
    /// Implementers advance by passedTime on each tick and expose the WorldClock that drives them.
    /// </summary>
    public interface IAnimateble
    {
        void AdvanceTime(float passedTime);

        WorldClock clock
        {
            get;
            set;
        }
    }

    public delegate void ListenerDelegate<T>(string type, T eventObject);

    /// <summary>
    /// Members are distinct bits, so codes combine with bitwise OR and InSide (0) means no bit is
    /// set.
    /// </summary>
    internal enum OutCode
    {
        InSide = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,
    }

    internal enum TweenType
    {
        None = 0,
        Once = 1,
        Always = 2,
    }
}
