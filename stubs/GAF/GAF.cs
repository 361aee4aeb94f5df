// Stands in for GAF, the player of the bear's Flash-made animations: a clip counts frames at its
// frame rate while playing and calls the triggers set on frames; a GAFObject is one part of the bear.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GAFInternal.Core
{
    public class GAFBaseClip : MonoBehaviour
    {
    }
}

namespace GAF.Core
{
    using GAFInternal.Core;

    public class GAFMovieClip : GAFBaseClip
    {
        public float frameRate = 30;

        private bool _playing;
        private float _frames;
        // Replaced, never changed in place, so callbacks may add or remove triggers while they run.
        private List<(uint Frame, Action<GAFBaseClip> Callback)> _triggers = new();

        public uint currentFrameNumber { get; private set; }

        public void gotoAndPlay(uint frame)
        {
            currentFrameNumber = frame;
            _frames = 0;
            _playing = true;
        }

        public void pause()
        {
            _playing = false;
        }

        public void addTrigger(Action<GAFBaseClip> callback, uint frame)
        {
            _triggers = new(_triggers) { (frame, callback) };
        }

        public void removeAllTriggers()
        {
            _triggers = new();
        }

        // A trigger fires when playing reaches its frame, not when gotoAndPlay lands on it.
        private void Update()
        {
            if (!_playing)
                return;
            _frames += Time.deltaTime * frameRate;
            while (_playing && _frames >= 1)
            {
                _frames--;
                uint frame = ++currentFrameNumber;
                var triggers = _triggers;
                foreach (var t in triggers)
                    if (t.Frame == frame && _triggers.Contains(t))
                        t.Callback(this);
            }
        }
    }
}

namespace GAF.Objects
{
    // The host gives its GameObject the Renderer that BearBody sets textures and order on.
    public class GAFObject : MonoBehaviour
    {
    }
}
