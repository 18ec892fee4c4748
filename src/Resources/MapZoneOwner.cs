/*
 * Cross-fades a zone sprite to show who owns it. Setting owner starts a coroutine that, when the
 * owner actually changes, fades the current sprite out over fadeTime real seconds, stores the new
 * owner, picks its sprite and fades it back in; None leaves the zone hidden. Awake needs a
 * SpriteRenderer and removes the component without one.
 */
using UnityEngine;
using System.Collections;

public class MapZoneOwner : MonoBehaviour {
    public enum Owner { None,Player,Martinez}

    public SpriteRenderer zoneRenderer;
    [SerializeField]
    private Owner _owner;
    public Owner chTo;
    public static Color cHidden = new Color(1, 1, 1, 0);
    public static float fadeTime = 1f;
    public Sprite[] zoneSprites;

    public Owner owner{
        get{return _owner;}
        // _owner changes only after the fade-out ends, so until then the getter still returns the
        // old owner.
        set{StartCoroutine(ChangeOwner(value));}
    }

    void Awake() {
        if (zoneRenderer == null) {
            zoneRenderer = GetComponent<SpriteRenderer>() as SpriteRenderer;
        }
        if (zoneRenderer == null) {
            Debug.LogError("No zone sprite to change on gameobject " + gameObject.name);
            Destroy(this);
            return;
        }
    }

    IEnumerator ChangeOwner(Owner newOwner) {
        if (newOwner != _owner) { 
            if (_owner != Owner.None) {
                float startTime = Time.realtimeSinceStartup;
                float endTime = startTime + fadeTime;
                while (startTime < endTime) {
                    startTime = Time.realtimeSinceStartup;
                    // (endTime - now) / fadeTime falls from 1 to 0, so the colour moves from white
                    // to the transparent cHidden.
                    zoneRenderer.color = Color.Lerp(cHidden,Color.white,  (endTime - startTime) / fadeTime);
                    yield return null;
                }
            }
            _owner = newOwner;
            if (_owner != Owner.None) {
                // Player maps to zoneSprites[0] and Martinez to zoneSprites[1].
                zoneRenderer.sprite = zoneSprites[(int)_owner - 1];
                float startTime = Time.realtimeSinceStartup;
                float endTime = startTime + fadeTime;
                while (startTime < endTime) {
                    startTime = Time.realtimeSinceStartup;
                    zoneRenderer.color = Color.Lerp(Color.white, cHidden, (endTime - startTime) / fadeTime);
                    yield return null;
                }
            }
        }
    }
}
