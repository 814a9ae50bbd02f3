/*
 * When the component starts, it sets the SkeletonGraphic on the same GameObject to its "google
 * play" skin.
 */
using Spine.Unity;
using UnityEngine;

namespace Assets._Scripts.Util
{
    public class LeaderboardButton : MonoBehaviour 
    {

        #region Unity lifecycle
        void Start () {
            SkeletonGraphic skeletonGraphic = GetComponent<SkeletonGraphic> (); 
            skeletonGraphic.Skeleton.SetSkin ("google play");
        }
        #endregion
    }
}
