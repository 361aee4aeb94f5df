/*
 * Plays one stretch of a GAF movie clip, from a start frame to a finish frame, and fires start and
 * finish callbacks plus optional OnStart/OnFinish messages. Play places and scales the clip,
 * replaces its triggers with a single one at finishFrame, and jumps to the first frame. When that
 * trigger fires, AnimationEnd pauses the clip and runs the finish callback. Focus loss and forced
 * pauses set separate flags that stack. The frame and playing state are saved on the first pause
 * only, and playback resumes from that frame once both flags are clear; the bear's mouth
 * controller is paused and restarted alongside through the BearBehaviour singleton.
 */
using System;
using GAF.Core;
using UnityEngine;

public class AnimationBehaviour : MonoBehaviour
{
    /// <summary>
    /// When true, OnStart and OnFinish are sent with SendMessage to this GameObject in addition to
    /// the callbacks.
    /// </summary>
    public bool message;

    public bool useGlobalPosition;
    public bool useCustomScale;
    public Vector3 customScale = Vector3.one;
    public Vector2 offset;
    /// <summary>
    /// Used when Play gets the 5000 sentinel; finishFrame is where the end trigger is placed.
    /// </summary>
    public uint startFrame;
    public uint finishFrame;

    /// <summary>
    /// Once set, nothing here clears these guards, so each callback runs at most once for this
    /// component.
    /// </summary>
    private bool _onFinishTriggered;
    private bool _onStartTriggered;
    private bool _isPlaying;
    private GAFMovieClip _clip;
    private Action _onFinish;
    private Action _onStart;
    /// <summary>
    /// Snapshot taken by the first OnPause and consumed by OnUnpause.
    /// </summary>
    private bool _wasPlaying;
    private uint _lastFrame;
    /// <summary>
    /// Two independent pause sources: _paused from focus loss, _forcePaused from ForcedPause;
    /// playback resumes only when both are false.
    /// </summary>
    private bool _paused;
    private bool _forcePaused;

    /// <summary>
    /// 5000u is a sentinel meaning "start at startFrame"; any other value is a frame to resume
    /// from, as OnUnpause passes the frame saved at pause time.
    /// </summary>
    public void Play(GAFMovieClip clip, Action onStart = null, Action onFinish = null, uint startFrom = 5000u)
    {
        // int.MaxValue is treated the same as the sentinel.
        if (startFrom == int.MaxValue)
        {
            startFrom = 5000u;
        }

        // A resume exactly at finishFrame would never reach the trigger, so the stretch ends at
        // once: Stop pauses, runs the finish callback and hides this object.
        if (startFrom == finishFrame)
        {
            Stop();
            return;
        }

        _isPlaying = true;
        _onFinish = onFinish;
        _onStart = onStart;
        _clip = clip;
        if (useGlobalPosition)
        {
            // The clip is placed at the screen's left edge plus offset.
            var x = GameController.ScreenWidth;
            _clip.transform.localPosition = new Vector2(-x / 2f, 0) + offset;
        }
        else
        {
            _clip.transform.localPosition = offset;
        }

        if (useCustomScale)
        {
            // Sets the scale on the clip's parent, so every child of that parent is scaled too.
            _clip.transform.parent.localScale = customScale;
        }

        // BearBehaviour hands the same clip to every AnimationBehaviour, so earlier finish
        // triggers must be cleared or they would end this stretch at the wrong frame.
        _clip.removeAllTriggers();
        _clip.addTrigger(AnimationEnd, finishFrame);
        // Example: with startFrame 10, Play(clip) jumps to frame 10; a resume with _lastFrame 37
        // jumps to 37.
        var f = startFrom == 5000u ? startFrame : startFrom;
        _clip.gotoAndPlay(f);
        // The OnStart message is sent only on a fresh start, never on a resume.
        if (message && startFrom == 5000u)
        {
            SendMessage("OnStart");
        }
        OnStartAction();
    }

    /// <summary>
    /// Trigger handler called by the clip when finishFrame is reached.
    /// </summary>
    private void AnimationEnd(GAFInternal.Core.GAFBaseClip clip)
    {
        Pause();
        OnFinishAction();
    }

    public void Stop()
    {
        Pause();
        OnFinishAction();
        gameObject.SetActive(false);
    }

    private void OnStartAction()
    {
        if (_onStartTriggered)
        {
            return;
        }
        _onStartTriggered = true;

        if (_onStart != null)
        {
            _onStart();
        }
    }

    private void OnFinishAction()
    {
        if (_onFinishTriggered)
        {
            return;
        }
        _onFinishTriggered = true;

        if (_onFinish != null)
        {
            _onFinish();
        }

        if (message)
        {
            SendMessage("OnFinish");
        }
    }

    private void Pause()
    {
        _clip.pause();
        _isPlaying = false;
    }

    /// <summary>
    /// Focus loss counts as a non-forced pause; regaining focus clears only that flag, so a forced
    /// pause stays in effect.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            OnPause(false);
        }
        else
        {
            OnUnpause(false);
        }
    }

    public void OnPause(bool force)
    {
        // Already paused: record the extra source and keep the first snapshot, so a second pause
        // can't overwrite _wasPlaying with false.
        if (_forcePaused || _paused)
        {
            if (force)
            {
                _forcePaused = true;
            }
            else
            {
                _paused = true;
            }
            return;
        }

        if (force)
        {
            _forcePaused = true;
        }
        else
        {
            _paused = true;
        }
        _lastFrame = _clip.currentFrameNumber;
        _wasPlaying = _isPlaying;
        Pause();
        BearBehaviour.Instance.mouthController.Pause();
    }

    public bool Paused
    {
        get { return _paused || _forcePaused; }
    }

    /// <summary>
    /// force chooses which flag to clear; force2 resumes even if nothing was playing at pause time.
    /// </summary>
    public void OnUnpause(bool force, bool force2 = false)
    {
        if (force)
        {
            _forcePaused = false;
        }
        else
        {
            _paused = false;
        }

        if (_paused || _forcePaused)
        {
            return;
        }

        if (_wasPlaying || force2)
        {
            // Because _lastFrame is not the sentinel, no OnStart message is sent, and the start
            // guard keeps the start callback from running again.
            Play(_clip, _onStart, _onFinish, _lastFrame);
            BearBehaviour.Instance.mouthController.Play();
        }
    }

    public void ForcedPause()
    {
        OnPause(true);
    }

    public void ForcedUnpause(bool force = false)
    {
        OnUnpause(true, force);
    }
}
