// Stand-in for Spine (a skeletal-animation renderer plug-in; not here, no registry serves it): the
// skeleton, its data, skins, bones and attachments. Skeleton data, where a prefab has it, is plain
// text (src/Resources/spine): a line per animation, "name seconds [event@time[=string] ...]";
// any other animation name is known and lasts a fixed short time. Every bone stands at the origin.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class ExposedList<T>
    {
        readonly List<T> mItems = new List<T>();

        public void Add(T item) { mItems.Add(item); }
        public bool Remove(T item) { return mItems.Remove(item); }
    }

    // A texture page of an atlas; only named by src/Spine/Atlas.cs.
    public class AtlasPage
    {
    }

    public abstract class Attachment
    {
    }

    public class RegionAttachment : Attachment
    {
        public string Path { get; set; }
        public float A { get; set; } = 1f;
    }

    public class Skin
    {
        readonly string mName;
        readonly Dictionary<AttachmentKeyTuple, Attachment> mAttachments = new Dictionary<AttachmentKeyTuple, Attachment>();

        public Skin(string name)
        {
            mName = name;
        }

        public string Name { get { return mName; } }
        public Dictionary<AttachmentKeyTuple, Attachment> Attachments { get { return mAttachments; } }

        // The game's copy of the runtime has this (RoleManager calls it): a skin of the same name
        // holding the same attachments.
        public Skin clone()
        {
            Skin copy = new Skin(mName);
            foreach (KeyValuePair<AttachmentKeyTuple, Attachment> p in mAttachments)
            {
                copy.mAttachments.Add(p.Key, p.Value);
            }
            return copy;
        }

        public struct AttachmentKeyTuple
        {
            public readonly int slotIndex;
            public readonly string name;

            public AttachmentKeyTuple(int slotIndex, string name)
            {
                this.slotIndex = slotIndex;
                this.name = name;
            }
        }
    }

    public class Bone
    {
    }

    public class SkeletonData
    {
        // How long every animation lasts, there being no skeleton data to say.
        public const float AnimationDuration = 1f;

        readonly Dictionary<string, Animation> mAnimations = new Dictionary<string, Animation>();
        public ExposedList<Skin> skins = new ExposedList<Skin>();

        public SkeletonData()
        {
            DefaultSkin = new Skin("default");
            skins.Add(DefaultSkin);
        }

        public Skin DefaultSkin { get; set; }
        public ExposedList<Skin> Skins { get { return skins; } set { skins = value; } }

        // Reads the animations of plain skeleton data.
        internal void Load(string text)
        {
            foreach (string line in text.Split('\n'))
            {
                string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 2 || words[0].StartsWith("#"))
                {
                    continue;
                }
                Animation animation = new Animation(words[0], float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                for (int i = 2; i < words.Length; i++)
                {
                    string[] e = words[i].Split('@', '=');
                    Event ev = new Event { data = new EventData { name = e[0] }, stringValue = e.Length > 2 ? e[2] : "" };
                    animation.mEvents.Add(new KeyValuePair<float, Event>(float.Parse(e[1], System.Globalization.CultureInfo.InvariantCulture), ev));
                }
                mAnimations[animation.name] = animation;
            }
        }

        // Any other name answers an animation (the same one each time) of the fixed duration.
        public Animation FindAnimation(string animationName)
        {
            if (animationName == null)
            {
                throw new ArgumentNullException("animationName", "animationName cannot be null.");
            }
            Animation animation;
            if (!mAnimations.TryGetValue(animationName, out animation))
            {
                animation = new Animation(animationName, AnimationDuration);
                mAnimations.Add(animationName, animation);
            }
            return animation;
        }
    }

    public class Skeleton
    {
        public SkeletonData data;
        public Skin skin;
        internal float r = 1f, g = 1f, b = 1f, a = 1f;
        readonly Bone mRoot = new Bone();

        public Skeleton(SkeletonData data)
        {
            this.data = data;
        }

        public SkeletonData Data { get { return data; } }
        public Skin Skin { get { return skin; } set { SetSkin(value); } }
        public float A { get { return a; } set { a = value; } }

        public void SetSkin(Skin newSkin)
        {
            skin = newSkin;
        }

        public Bone FindBone(string boneName)
        {
            if (boneName == null)
            {
                throw new ArgumentNullException("boneName", "boneName cannot be null.");
            }
            return mRoot;
        }
    }
}
