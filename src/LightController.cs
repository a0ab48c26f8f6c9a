/*
 * Tracks darkness subscribers, light sources and lit receivers, each registered without
 * duplicates. Having any darkness subscriber fades the scene into darkness, and removing the last
 * one fades it back, through Dark and Dim levels animated by coroutines. While processing is on,
 * each LateUpdate sorts the receivers on the current floor by whether they sit inside the inner or
 * outer ellipse of any active source. It then sends each receiver the Bright, Dim or Dark level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LightController : Singleton<LightController> {
    [Range(0, 1)]
    public float Dim = .5f; //Alpha value of "light"
    [Range(0, 1)]
    public float Dark = 1f; //Alpha value of darkness
    public float FadeDuration;   //Duration it takes to fade between darkness and dim
    public float OuterWidth;   //Width of outer ring of light influance
    public float OuterHeight;  //Height of outer ring of light influance
    public float InnerWidth;   //Width of inner ring of light influance
    public float InnerHeight;  //Height of inner ring of light influance
    [Range(0, 1)]
    public float Bright;   //Alpha value of the area of a light inside inner ring

    public List<IDarknessSubscriber> DarknessInfluancers = new List<IDarknessSubscriber>();  //Any Darkness Influancers that might make things darker
    public List<LightSource> Sources = new List<LightSource>(); //Sources that are lights
    public List<LightReciever> Recievers = new List<LightReciever>();   //Things that can be lit

    bool _Process;
    [HideInInspector]
    public bool Active;

    public void SetActive(bool active, float duration = 0) {
        // Returning when the state is unchanged keeps repeat registrations from restarting a fade.
        // Otherwise any running fade is stopped, so two fades never write Dark and Dim at once.
        if (this.Active == active) {
            return;
        }
        this.Active = active;

        if (active) {
            StopAllCoroutines();
            StartCoroutine(Darken(duration));
        }
        else if (!active) {
            StopAllCoroutines();
            StartCoroutine(Brighten(duration));
        }
    }

    IEnumerator Darken(float duration) {
        _Process = true;

        // Darkening turns processing on and never turns it off; only a finished Brighten does
        // that. With zero duration the values jump straight to their ends.
        if (duration <= 0) {
            this.Dark = 0;
            this.Dim = .5f;
        }
        else {
            float step = 0f;
            do {
                // Example: a 2-second fade at 60 frames per second adds about 0.0083 per frame.
                // Lerp clamps step, so the last frame lands exactly on the end values.
                step += Time.deltaTime / duration;
                this.Dark = Mathf.Lerp(1, 0, step);
                this.Dim = Mathf.Lerp(1, .5f, step);
                yield return new WaitForEndOfFrame();
            }
            while (step < 1);
        }
    }

    IEnumerator Brighten(float duration) {
        if (duration <= 0) {
            this.Dark = 1;
            this.Dim = 1;
            // This yield gives a LateUpdate pass the chance to apply full brightness before
            // processing stops.
            yield return new WaitForEndOfFrame();
        }
        else {
            float step = 0f;
            do {
                step += Time.deltaTime / duration;
                this.Dark = Mathf.Lerp(0, 1, step);
                this.Dim = Mathf.Lerp(.5f, 1, step);
                yield return new WaitForEndOfFrame();
            }
            while (step < 1);
        }

        _Process = false;
    }

    public void Register(IDarknessSubscriber influancer) {
        this.DarknessInfluancers.AddIfUnique(influancer);
        // Darkness is on while at least one subscriber is registered, and it fades over
        // FadeDuration.
        this.SetActive(this.DarknessInfluancers.Any(), this.FadeDuration);
    }

    public void Register(LightSource source) {
        this.Sources.AddIfUnique(source);
    }

    public void Register(LightReciever reciever) {
        this.Recievers.AddIfUnique(reciever);
    }

    public void Unsubscribe(IDarknessSubscriber influancer) {
        // C# prefers this one-argument overload over the one with an optional parameter, so a
        // plain call fades over FadeDuration rather than instantly.
        this.Unsubscribe(influancer, this.FadeDuration);
    }

    public void Unsubscribe(IDarknessSubscriber influancer, float duration = 0) {
        this.DarknessInfluancers.SafeRemove(influancer);
        this.SetActive(this.DarknessInfluancers.Any(), duration);
    }

    public void Unsubscribe(LightSource source) {
        this.Sources.SafeRemove(source);
    }

    public void Unsubscribe(LightReciever reciever) {
        this.Recievers.SafeRemove(reciever);
    }

    private void LateUpdate() {
        if (!this._Process) {
            return;
        }

        // The lists are rebuilt every frame, so a receiver is lit only by sources that are active
        // now.
        var outer = new List<LightReciever>();
        var inner = new List<LightReciever>();
        foreach (var source in this.Sources) {
            if (source.Active == false) {
                continue;
            }

            CalculateLightInfluance(source, ref outer, ref inner);
        }

        foreach (var reciever in this.Recievers) {
            if (reciever.floor != FloorInfo.Current) {
                continue;
            }

            // Inner is tested first, so a receiver inside one source's inner ring and another
            // source's outer ring gets Bright.
            if (inner.Contains(reciever)) {
                reciever.SetBrightness(this.Bright);
            }
            else if (outer.Contains(reciever)) {
                reciever.SetBrightness(this.Dim);
            }
            else {
                reciever.SetBrightness(this.Dark);
            }
        }
    }

    void CalculateLightInfluance(LightSource source, ref List<LightReciever> outerRadius, ref List<LightReciever> innerRadius) {
        var lp = source.GetPosition();
        var l = new Vector2(lp.x, lp.y);
        foreach (var reciever in this.Recievers) {
            var dp = reciever.GetPosition();
            var v = new Vector2(dp.x, dp.y);
            // Each source scales the controller's ring sizes. A receiver outside the outer ellipse
            // is left out of both lists.
            if (!InElipse(l, v, OuterWidth * source.DimSizeScale, this.OuterHeight * source.DimSizeScale)) {
                continue;
            }

            if (InElipse(l, v, this.InnerWidth * source.BrightSizeScale, this.InnerHeight * source.BrightSizeScale)) {
                innerRadius.AddIfUnique(reciever);
                continue;
            }

            outerRadius.AddIfUnique(reciever);
        }
    }

    bool InElipse(Vector2 center, Vector2 pos, float width, float height) {
        float dx = (pos.x - center.x);
        float dy = (pos.y - center.y);
        // Width and height act as half-axes, and only x and y count. Example: width 8, height 5
        // and offset (4,3) give 0.25 + 0.36 = 0.61, which is inside.
        return ((dx * dx) / (width * width) + (dy * dy) / (height * height) <= 1);
    }

    [Serializable]
    public class Properties {
        public float FadeDuration = 1.0f;
        public float OuterWidth = 8f;
        public float OuterHeight = 5f;
        public float InnerWidth = 6f;
        public float InnerHeight = 2f;
    }
}
