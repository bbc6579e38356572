/*
 * Steps an fgSpriteMesh through lists of sprite indices at a fixed frame rate. Play selects an
 * animation by id and restarts the timer, Update advances one frame each time the timer passes
 * 1/frameRate and pushes that sprite index to the mesh, and Stop freezes on a clamped frame and
 * draws it. Once animations stop on their last frame; Loop animations wrap to the first.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("ElbeNix/2D/Sprite Animation")]
[RequireComponent(typeof(fgSpriteMesh))]
public class fgSpriteAnimation : MonoBehaviour
{
    [System.Serializable]
    public class AnimationObject
    {
        public enum Type { Once, Loop };

        public Type type;
        public string id = "New Animation";
        public int frameRate = 12;
        /// <summary>
        /// Each entry is a sprite index written straight into fgSpriteMesh.Sprite.
        /// </summary>
        public List<int> frames = new List<int>();
    }


    [HideInInspector]
    public List<AnimationObject> animations = new List<AnimationObject>();

    /// <summary>
    /// Index into animations of the clip to start in Awake; -1 starts none.
    /// </summary>
    [HideInInspector]
    public int playAutomatically = -1;

    private AnimationObject _currentAnim = null;
    private int _currentFrame = 0;
    private bool _isPlaying = false;
    private fgSpriteMesh _spriteMesh;

    private float _animTimer = 0;


    public bool IsPlaying
    {
        get { return _isPlaying; }
    }
    public string CurrentAnimationID
    {
        get
        {
            if (_currentAnim != null) return _currentAnim.id;
            else return string.Empty;
        }
    }
    public int CurrentFrame
    {
        get { return _currentFrame; }
    }


    private void Awake()
    {
        if (playAutomatically != -1) Play(animations[playAutomatically].id);
        _spriteMesh = GetComponent<fgSpriteMesh>();
    }


    public void Play(string pID)
    {
        Play(pID, 0);
    }


    /// <summary>
    /// Resumes the current animation from where it stopped; does nothing if none was ever chosen.
    /// </summary>
    public void Play()
    {
        if (_currentAnim == null) return;
        _isPlaying = true;
    }


    public void Play(string pID, int pStartFrame)
    {
        // Gets null when no animation has this id.
        _currentAnim = GetAnimationObjectFromID(pID);
        _currentFrame = pStartFrame;
        _isPlaying = true;
        _animTimer = 0;
    }


    public void Stop()
    {
        Stop(_currentFrame);
    }


    public void Stop(int pStopAtFrame)
    {
        if (_currentAnim == null) return;
        pStopAtFrame = Mathf.Clamp(pStopAtFrame, 0, _currentAnim.frames.Count - 1);
        _currentFrame = pStopAtFrame;
        DrawFrame(_currentAnim.frames[_currentFrame]);
        _isPlaying = false;
    }


    private void Update()
    {
        if (_isPlaying)
        {
            _animTimer += Time.deltaTime;
            // At 12 frames per second the step is 1/12, about 0.083 s; resetting the timer to 0
            // drops any time beyond that step.
            if (_animTimer >= (1f / _currentAnim.frameRate))
            {
                _currentFrame++;
                if (_currentFrame >= _currentAnim.frames.Count)
                {
                    switch (_currentAnim.type)
                    {
                        case AnimationObject.Type.Once:
                            // Stop() redraws this last frame and clears playing; the DrawFrame
                            // below then draws it again.
                            _currentFrame = _currentAnim.frames.Count - 1;
                            Stop();
                            break;
                        case AnimationObject.Type.Loop:
                            _currentFrame = 0;
                            break;
                    }
                }
                DrawFrame(_currentAnim.frames[_currentFrame]);
                _animTimer = 0;
            }
        }
    }


    // Sets current frame
    private void DrawFrame(int pFrame)
    {
        _spriteMesh.Sprite = pFrame;
    }


    // Returns AnimationObject if found
    private AnimationObject GetAnimationObjectFromID(string pID)
    {
        // The first animation with a matching id wins if ids repeat.
        foreach (AnimationObject n in animations)
        {
            if (n.id == pID) return n;
        }
        return null;
    }
}
