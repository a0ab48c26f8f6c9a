/*
 * Applies a brightness level from the LightController to everything drawn under this object. Init
 * gathers the child tk2d sprites, Spine animation instances, canvas groups, sprite renderers and
 * particle systems. SetBrightness pushes one value to all of them, where 0 is pitch black and 1 is
 * fully lit. The receiver registers itself with the controller while enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightReciever : MonoBehaviour {
    FloorInfo _floor;

    public FloorInfo floor {
        get {
            // Caches the parent FloorInfo once it is found. While none is found, the search
            // repeats on each access.
            if (this._floor != null) {
                return this._floor;
            }
            this._floor = GetComponentInParent<FloorInfo>();
            return this._floor;
        }
    }

    public Color FullyLitColor = new Color(1f, 1f, 1f);
    public Color PitchBlackColor = new Color(0f, 0f, 0f);
    public Vector3 DetectionPositionOffset;

    tk2dBaseSprite[] _Tk2dSprites;
    DirectionalAnimationInstance[] _SpineAnimationInstances;
    CanvasGroup[] _CanvasGroups;
    SpriteRenderer[] _spriteRenderers;
    List<ParticleColorFader> _Particles;
    List<Element> elements;

    void Awake() {
        this.Init();
    }

    public void Init() {
        this.elements = new List<Element>();
        var sprites = GetComponentsInChildren<tk2dBaseSprite>(true);
        foreach (var s in sprites) {
            // Each tk2d sprite's current color is captured here as its full-light color, so
            // calling Init again while dimmed records the dimmed color.
            this.elements.Add(new tkSpriteElement(s));
        }
        _SpineAnimationInstances = GetComponentsInChildren<DirectionalAnimationInstance>(true);
        _CanvasGroups = GetComponentsInChildren<CanvasGroup>(true);
        _spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);

        _Particles = new List<ParticleColorFader>();
        var psystems = GetComponentsInChildren<ParticleSystem>(true);
        foreach (var p in psystems) {
            // Each particle system gets a ParticleColorFader on its object through
            // SafeAddComponent so its fade can be set.
            var colorFader = p.gameObject.SafeAddComponent<ParticleColorFader>();
            _Particles.Add(colorFader);
        }
    }

    public Vector3 GetPosition() {
        return this.transform.position + this.DetectionPositionOffset;
    }

    public void SetBrightness(float value) {
        // tk2d sprites fade from black toward their own captured color. Spine instances and sprite
        // renderers all take one color between PitchBlackColor and FullyLitColor, so with the
        // defaults 0.5 gives mid grey. Canvas groups use the value as alpha.
        var color = Color.Lerp(this.PitchBlackColor, this.FullyLitColor, value);
        foreach (var e in this.elements) {
            e.SetBrightness(value);
        }

        foreach (var animation in _SpineAnimationInstances) {
            animation.SetColor(color);
        }

        foreach (var cg in _CanvasGroups) {
            cg.alpha = value;
        }

        foreach (var sr in _spriteRenderers) {
            sr.color = color;
        }

        foreach (var p in _Particles) {
            p.SetFade(value);
        }
    }

    void OnEnable() {
        Singleton<LightController>.Instance.Register(this);
    }

    void OnDisable() {
        // Guarded so teardown is skipped when no controller instance is available.
        if (Singleton<LightController>.Instance != null) {
            Singleton<LightController>.Instance.Unsubscribe(this);
        }
    }

    void OnDestroy() {
        if (Singleton<LightController>.Instance != null) {
            Singleton<LightController>.Instance.Unsubscribe(this);
        }
    }

    abstract class Element {
        public Color OrginialColor;
        public Color PitchBlackColor = new Color(0f, 0f, 0f);
        public abstract void SetBrightness(float value);

        protected Color GetColorFromBrightness(float value) {
            return Color.Lerp(this.PitchBlackColor, this.OrginialColor, value);
        }
    }

    class tkSpriteElement : Element {
        protected tk2dBaseSprite Instance;

        public tkSpriteElement(tk2dBaseSprite instance) {
            this.Instance = instance;
            this.OrginialColor = instance.color;
        }

        public override void SetBrightness(float value) {
            this.Instance.color = GetColorFromBrightness(value);
        }
    }
}
