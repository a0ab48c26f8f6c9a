// Stand-in for 2D Toolkit (tk2d*): sprites and sprite animators hold their values (colour, flip,
// sorting order, sprite collection and name, clip and playing flag) and draw nothing. An animator steps through
// the played clip's frames, one a frame, and raises AnimationEventTriggered on each frame that names an event.
// Written from the game's callers.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
    public bool FlipX { get; set; }
    public int SortingOrder { get; set; }
    public tk2dSpriteCollectionData Collection { get; set; }

    // The name of the sprite last set.
    public string CurrentSpriteName { get; private set; }

    public bool SetSprite(string spriteName)
    {
        if (string.IsNullOrEmpty(spriteName))
            return false;
        CurrentSpriteName = spriteName;
        return true;
    }

    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        if (string.IsNullOrEmpty(spriteName))
            return false;
        Collection = newCollection;
        CurrentSpriteName = spriteName;
        return true;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSpriteAnimationFrame
{
    public string eventInfo = "";
}

public class tk2dSpriteAnimationClip
{
    public string name = "";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

// The clips an animator can play.
public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    public tk2dSpriteAnimationClip CurrentClip { get; private set; }

    public bool Playing { get; private set; }

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        if (Library == null)
            return null;
        foreach (var clip in Library.clips)
        {
            if (clip != null && clip.name == name)
                return clip;
        }
        return null;
    }

    int _Frame;

    public void Play(tk2dSpriteAnimationClip clip)
    {
        CurrentClip = clip;
        Playing = clip != null;
        _Frame = 0;
    }

    void Update()
    {
        if (!Playing || _Frame >= CurrentClip.frames.Length)
            return;
        var frame = _Frame++;
        if (!string.IsNullOrEmpty(CurrentClip.frames[frame].eventInfo) && AnimationEventTriggered != null)
            AnimationEventTriggered(this, CurrentClip, frame);
    }
}
