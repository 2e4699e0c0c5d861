namespace Photon
{

    using ExitGames.Client.Photon;

    /// <summary>
    /// This class adds the property photonView, while logging a warning when your game still uses the networkView.
    /// </summary>
    /// <remarks>
    /// It's important to note that the GameObject.networkView is deprecated as well, so you can't be sure
    /// which component was found. Better access the photonView by this.photonView.
    ///
    /// You can find more information about this in the links below. You could also still use:
    /// using MonoBehaviour = Photon.MonoBehaviour;
    ///
    /// Version 2.44: changed approach on warning. A "deprecated" attribute on the implementation won't provide
    /// the info we need at this point.
    ///
    /// http://forum.photonengine.com/discussion/3122/dont-use-photonview-is-deprecated-warning
    /// </remarks>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        private PhotonView pvCache;

        /// <summary>
        /// The PhotonView lookup runs only once per component; later calls reuse the cached value.
        /// While the lookup returns null, it is repeated on the next access.
        /// </summary>
        public PhotonView photonView
        {
            get
            {
                if (this.pvCache == null)
                {
                    this.pvCache = PhotonView.Get(this);
                }

                return this.pvCache;
            }
        }
    }

}
