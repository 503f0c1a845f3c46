/*
 * Plays a UISprite through every atlas sprite whose name starts with mPrefix while the game runs.
 * RebuildSpriteList collects and sorts those names together with the trailing number of each name,
 * shows the first one and restarts at index 0; it runs on Start, on a changed prefix, and from
 * frames and GetPlayOnceTime. Update either advances one sprite per step or, with
 * is_checking_stop, holds each sprite until a tick counter reaches the next sprite's number. That
 * counter mode also counts down m_ani_times and fires animationOver. MyMakePixelPerfect resizes
 * the sprite after each change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Sprite animation can shuffle through a list of sprites at a set framerate. Attach it to the sprite that you want to animate.
/// </summary>
[RequireComponent(typeof(UISprite))]
[ExecuteInEditMode]
public class MyUIAnimation : MonoBehaviour
{
    private UISprite mSprite;
    /// <summary>
    /// Name prefix used to filter sprites from the atlas.
    /// </summary>
    public string mPrefix = string.Empty;
    [SerializeField][HideInInspector] bool mLoop = true;
    /// <summary>
    /// Time gathered toward the next step; a step uses up 1/mFPS of it and keeps the rest.
    /// </summary>
    float mDelta = 0f;
    int mIndex = 0;
    bool mActive = true;
    BetterList<string> mSpriteNames = new BetterList<string>();

    public delegate void AnimationOver();
    public AnimationOver animationOver = null;
    public float mFPS = 0f;
    public float m_sprite_size = 1f;
    /// <summary>
    /// Plays left in the counted mode. When it reaches 0, animationOver fires and loop decides
    /// whether play goes on.
    /// </summary>
    public int m_ani_times = 1;
    private Transform cur_tran = null;
    public bool is_checking_stop = false;
    private int cur_frame = 0;
    /// <summary>
    /// Trailing numbers of the sprite names in ascending order. In the counted mode, entry i is
    /// read as the tick at which the i-th sorted sprite is reached.
    /// </summary>
    private BetterList<int> sp_name_frames = new BetterList<int>();
    /// <summary>
    /// When nonzero, the counted mode waits a random 0.8 to 1.2 times this value (2 gives 1.6 to
    /// 2.4 seconds) before leaving the first sprite.
    /// </summary>
    public float m_interval_time = 0f;
    private float m_run_interval = 0f;
    public bool m_need_disable_when_re_name = false;
    /// <summary>
    /// How many frames in the animation.
    /// </summary>
    public int frames { get { if (mSpriteNames.size == 0) RebuildSpriteList(); return mSpriteNames.size; } }

    /// <summary>
    /// Sprite name prefix used to filter out sprites.
    /// </summary>
    public string namePrefix { set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } get { return mPrefix; } }

    /// <summary>
    /// Set whether the sprite loops after it goes through all frames. Most of the localized animations should not loop.
    /// </summary>
    public bool loop { set { mLoop = value; } get { return mLoop; } }

    /// <summary>
    /// Whether the animation is currently playing.
    /// </summary>
    public bool isPlaying { get { return mActive; } }

    void Start() { RebuildSpriteList(); }

    void Update()
    {
        if (mActive && mSpriteNames.size > 1 && Application.isPlaying && mFPS > 0f)
        {
            mDelta += Time.deltaTime;
            float rate = 1f / mFPS;

            // At most one step per Update. At 10 fps the rate is 0.1, so an mDelta of 0.13 steps
            // once and leaves 0.03 for the next frame.
            if (rate < mDelta)
            {
                if (is_checking_stop)
                {
                    // This branch runs at the start of each cycle: it sets the counter to the
                    // first sprite's number and shows sprite 0.
                    if (mIndex == 0 && cur_frame == 0)
                    {
                        cur_frame = sp_name_frames[0];
                        if (mActive)
                        {
                            mSprite.spriteName = mSpriteNames[mIndex];
                            mSprite.enabled = true;
                            MyMakePixelPerfect();
                        }
                        // While mDelta is under the drawn wait, the method returns without
                        // subtracting, so time keeps piling up. Once the wait is over, the step
                        // moves past sprite 0, draws a new wait and sets mDelta to rate, so the
                        // subtraction at the end leaves 0.
                        if (0 != m_interval_time)
                        {
                            if (mDelta < m_run_interval)
                            {
                                return ;
                            }
                            if ((mIndex + 1) < mSpriteNames.size)
                            {
                                mIndex++;
                            }
                            m_run_interval = UnityEngine.Random.Range(m_interval_time * 0.8f, m_interval_time * 1.2f);
                            mDelta = rate;
                        }
                    }
                    // At the last sprite the cycle wraps and uses up one play. The callback is
                    // cleared after it fires, so it runs only once until it is set again.
                    if (mIndex + 1 >= mSpriteNames.size)
                    {
                        mIndex = 0;
                        cur_frame = 0;
                        --m_ani_times;
                        if (m_ani_times <= 0 && null != animationOver)
                        {
                            animationOver();
                            animationOver = null;
                        }
                        if (m_ani_times > 0)
                        {
                            mActive = true;
                        }
                        else
                        {
                            mActive = loop;
                        }
                    }
                    else
                    {
                        // For numbers [1, 3, 6] the counter starts at 1 on sprite 0, moves to
                        // sprite 1 when it reaches 3, and to sprite 2 at 6.
                        if ((++cur_frame) >= sp_name_frames[mIndex + 1])
                        {
                            mIndex++;
                        }
                    }
                }
                else if (++mIndex >= mSpriteNames.size)
                {
                    mIndex = 0;
                    mActive = loop;
                }

                // Once mActive is false, this is skipped and the last sprite shown stays on
                // screen.
                if (mActive)
                {
                    mSprite.spriteName = mSpriteNames[mIndex];
                    mSprite.enabled = true;
                    MyMakePixelPerfect();
                }
                mDelta = rate > 0f ? mDelta - rate : 0f;
            }
        }
        else if (mActive && mSpriteNames.size == 1 && Application.isPlaying && mFPS > 0f)
        {
            if (mActive && mSprite.spriteName != mSpriteNames[0])
            {
                mSprite.spriteName = mSpriteNames[0];
            }

            mSprite.enabled = true;
            MyMakePixelPerfect();
        }
    }

    void MyMakePixelPerfect()
    {
        if(null == mSprite)
        {
            return;
        }
        // A size of exactly 1 keeps the atlas pixel size; any other value is handed to UiUtil as a
        // scale for cur_tran.
        if (m_sprite_size == 1f)
        {
            mSprite.MakePixelPerfect();
        }
        else
        {
            UiUtil.SetObjAdaptSpriteSize(cur_tran, m_sprite_size);
        }
    }

    /// <summary>
    /// Rebuild the sprite list after changing the sprite name or list of sprites.
    /// </summary>
    private void RebuildSpriteList()
    {
        if (null == cur_tran)
        {
            cur_tran = this.transform;
        }
        // Play stops while the list is rebuilt; the Reset at the end turns it back on at index 0.
        mActive = false;

        if (mSprite == null)
            mSprite = GetComponent<UISprite>();

        mSpriteNames.Clear();
        sp_name_frames.Clear();

        if (mSprite != null && mSprite.atlas != null)
        {
            List<UISpriteData> sprites = mSprite.atlas.spriteList;

            int num = 0;

            for (int i = 0, imax = sprites.Count; i < imax; ++i)
            {
                UISpriteData sp = sprites[i];

                // An empty prefix matches no sprite, which leaves the list empty and the animation
                // idle.
                if (!string.IsNullOrEmpty(mPrefix) && sp.name.StartsWith(mPrefix))
                {
                    mSpriteNames.Add(sp.name);

                    List<string> num_strs = new List<string>();
                    // Only the last numeric string found in the name is parsed. A name whose last
                    // string doesn't parse is listed with no number added.
                    Util.SkipAndGetNumStr(sp.name, ref num_strs);
                    if (int.TryParse(num_strs[num_strs.Count - 1], out num))
                    {
                        sp_name_frames.Add(num);
                    }
                }
            }

            // Shorter names first, then by text: "x2" comes before "x10" with or without zero padding,
            // in the order of the sorted frame numbers.
            mSpriteNames.Sort((a, b) => a.Length != b.Length ? a.Length - b.Length : string.Compare(a, b));
            // SortFunc orders the numbers ascending (it returns 1 when a >= b and -1 otherwise).
            sp_name_frames.Sort(SortFunc);

            if (mSpriteNames.size > 0 && mSprite != null)
            {
                mSprite.spriteName = mSpriteNames[0];
                MyMakePixelPerfect();
                // The first sprite stays hidden until Update shows a sprite, since each display
                // there sets enabled to true.
                if (m_need_disable_when_re_name)
                {
                    mSprite.enabled = false;
                }
            }
        }

        Reset();
    }

    private int SortFunc(int a, int b)
    {
        int s = a >= b ? 1 : -1;
        return s;
    }

    /// <summary>
    /// Also rebuilds the list, which restarts playback. With 11 sprites at 10 fps, the result is 10
    /// × 0.1 = 1 second.
    /// </summary>
    public float GetPlayOnceTime()
    {
        this.RebuildSpriteList();
        print("count" + mSpriteNames.size);
        return (float)((mSpriteNames.size - 1) * (1d / mFPS));
    }

    /// <summary>
    /// Unlike Reset, this method also displays sprite 0 at once instead of waiting for the next
    /// step.
    /// </summary>
    public void ResetToFirstSprite()
    {
        mActive = true;
        mIndex = 0;

        if (mSpriteNames.size > 0)
        {
            mSprite.spriteName = mSpriteNames[mIndex];
        }

        MyMakePixelPerfect();
    }

    public void Reset()
    {
        mActive = true;
        mIndex = 0;
    }
}
