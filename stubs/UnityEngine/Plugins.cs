// Stand-ins for the plug-ins the scripts use: the DragonBones animation runtime (it keeps the
// armature's position in its animation, and draws nothing), the Google Play Games plug-in (its
// player is the sign-in stand-in's) and the Play services binding, whose types the scripts'
// interfaces only name.
using UnityEngine;

namespace DragonBones
{
    public class WorldClock
    {
    }

    public class UnityFactory
    {
        public static readonly UnityFactory factory = new UnityFactory();

        /// <summary>
        /// Reads nothing here and returns nothing, unlike the DragonBones runtime, which parses the
        /// file and returns the data it loaded.
        /// </summary>
        public void LoadDragonBonesData(string dragonBonesJSONPath, string name = null, float scale = 0.01f)
        {
        }

        public void LoadTextureAtlasData(string textureAtlasJSONPath, string name = null, float scale = 0f)
        {
        }

        // Adds the armature to the given object.
        public UnityArmatureComponent BuildArmatureComponent(string armatureName, string dragonBonesName = null, string skinName = null, string textureAtlasName = null, GameObject gameObject = null)
        {
            GameObject target = gameObject ?? new GameObject(armatureName);
            return target.AddComponent<UnityArmatureComponent>();
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        public readonly ArmatureAnimation animation = new ArmatureAnimation();
    }

    public class ArmatureAnimation
    {
        public float progress;

        public void Play(string animationName = null, int playTimes = -1)
        {
        }

        public void Stop(string animationName = null)
        {
        }

        /// <summary>
        /// Moves nothing and leaves progress as it was, unlike the runtime, which seeks the named
        /// animation to that time and stops it. Only GotoAndStopByProgress below changes progress.
        /// </summary>
        public void GotoAndStopByTime(string animationName, float time = 0f)
        {
        }

        public void GotoAndStopByProgress(string animationName, float progress = 0f)
        {
            this.progress = progress;
        }
    }
}

namespace GooglePlayGames
{
    public interface TokenClient
    {
    }

    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public string GetUserId()
        {
            return Social.localUser.id;
        }

        public string GetUserDisplayName()
        {
            return Social.localUser.userName;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayerStats
    {
    }

    public enum CommonStatusCodes
    {
    }

    public enum ResponseStatus
    {
    }

    public struct PlayGamesClientConfiguration
    {
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public class NearbyConnectionConfiguration
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    public class PendingResult<R>
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject
    {
    }
}

namespace DG.Tweening
{
    public class DOTween
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
