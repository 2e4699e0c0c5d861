/*
 * A cinema is an id plus an ordered list of frames, and each frame holds a head icon, content
 * text, a position and a name.
 */
using System.Collections.Generic;

namespace lormeRel
{
    public struct CinameFrame
    {
        public string mHeadIcon;
        public string mContent;
        public int mPos;
        public string mName;
    }

    public struct Cinema
    {
        public int mId;
        /// <summary>
        /// This is a reference field, so a default Cinema holds null here.
        /// </summary>
        public List<CinameFrame> mFrames;
    }
}
