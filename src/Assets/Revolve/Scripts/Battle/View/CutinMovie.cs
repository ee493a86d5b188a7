/*
 * Plays a cut-in movie in step with the CutinAnimation on the same object. The first time the
 * animation's IsPlay flag turns true, VideoStart starts the CRI Mana player, sizes the target
 * image from the movie's dimensions, and waits for the end of playback. It then calls AnimationEnd
 * on the animation. The three component properties fetch their sibling components lazily and cache
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CriMana;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Revolve.Scripts.Battle.View
{
    [RequireComponent(typeof(CriManaMovieControllerForUI))]
    [RequireComponent(typeof(CutinAnimation))]
    [RequireComponent(typeof(Image))]
    public class CutinMovie : MonoBehaviour
    {
        private CutinAnimation _cutinAnimationComp;
        private Image _cutinImage;
        private CriManaMovieControllerForUI _videoPlayer;

        public CutinAnimation CutinAnimationComp
        {
            get
            {
                // Unity's overloaded bool test treats a missing or destroyed component as false,
                // so the lookup repeats until a live component is cached. CutinImage and
                // VideoPlayer use the same pattern.
                return _cutinAnimationComp ? _cutinAnimationComp : (_cutinAnimationComp = GetComponent<CutinAnimation>());
            }
        }

        public Image CutinImage
        {
            get
            {
                return _cutinImage ? _cutinImage : (_cutinImage = GetComponent<Image>());
            }
        }

        public CriManaMovieControllerForUI VideoPlayer
        {
            get { return _videoPlayer ? _videoPlayer : (_videoPlayer = GetComponent<CriManaMovieControllerForUI>()); }
        }

        private void Start()
        {
            // ObserveEveryValueChanged polls IsPlay every frame, and Where plus Take(1) fire only
            // on the first true value, so the movie starts once per object.
            this.ObserveEveryValueChanged(_ => CutinAnimationComp.IsPlay)
                .Where(x => x)
                .Take(1)
                .Subscribe(_ =>
                {
                    StartCoroutine(VideoStart());
                });
        }

        private IEnumerator VideoStart()
        {
            VideoPlayer.Play();
            // Polls once per frame until the player reports Playing, so movieInfo below is read
            // only from a running player.
            while (VideoPlayer.player.status != CriMana.Player.Status.Playing)
            {
                yield return 0;
            }

            var info = VideoPlayer.player.movieInfo;
            // Scales the width to 640 and keeps the aspect ratio: a 1280x720 movie gives a scale
            // of 0.5 and a 640x360 target.
            var scale = 640.0f / info.width;

            VideoPlayer.target.rectTransform.sizeDelta = new Vector2(
                    info.width * scale,
                    info.height * scale);


            yield return 0;

            while (VideoPlayer.player.status != CriMana.Player.Status.PlayEnd)
            {
                yield return 0;
            }
            // AnimationEnd is reached only after the player reports PlayEnd, so the animation is
            // told to finish only once the whole movie has played.
            CutinAnimationComp.AnimationEnd();
            yield return 0;
        }

        private void Update()
        {
        }
    }
}
