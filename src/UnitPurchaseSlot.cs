/*
 * Holds one preview Unit in a purchase slot and gives the slot a shrinking pulse. Awake turns off
 * the collider and this component, so the slot takes no clicks and runs no Update until
 * claimPreview seats a unit; wipe drops the unit and turns both off again. pulse sets the scale to
 * 1.4, which Update then eases back to 1.
 */
using UnityEngine;
[System.Serializable]
public class UnitPurchaseSlot : MonoBehaviour
{
    public UnityEngine.Transform myTransform;
    public UnityEngine.Collider myCollider;
    public Unit myUnit;
    public UnitPurchaseSlot()
    {
    }
    public virtual void Awake()
    {
        this.myCollider = (UnityEngine.Collider)this.GetComponent(typeof(UnityEngine.Collider));
        this.myCollider.enabled = false;
        this.enabled = false;
    }
    public virtual void wipe()
    {
        this.myUnit = null;
        this.myCollider.enabled = false;
        this.enabled = false;
    }
    public virtual void claimPreview(Unit whichUnit, object assignFaction)
    {
        this.myUnit = whichUnit;
        this.myUnit.myTransform.position = this.myTransform.position;
        // Parenting makes the preview unit move and scale with the slot, including during a pulse.
        this.myUnit.myTransform.parent = this.myTransform;
        this.myUnit.faction = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(assignFaction);
        this.myUnit.updateFacingArt();
        this.myUnit.updateFactionArt();
        this.myCollider.enabled = true;
        this.enabled = true;
    }
    public virtual void Update()
    {
        if (this.myTransform.localScale.x <= 1)
        {
            return;
        }
        UnityEngine.Vector3 scale = this.myTransform.localScale;
        // Moves x a fraction deltaTime*15 of the way to 1; at 60 fps that is 0.25, so 1.4 becomes
        // 1.3 on the next frame.
        scale.x = UnityEngine.Mathf.Lerp(this.myTransform.localScale.x, 1, UnityEngine.Time.deltaTime * 15);
        this.myTransform.localScale = scale;
        if (this.myTransform.localScale.x <= 1.01f)
        {
            scale = this.myTransform.localScale;
            scale.x = 1;
            this.myTransform.localScale = scale;
        }
        scale = this.myTransform.localScale;
        scale.y = this.myTransform.localScale.x;
        this.myTransform.localScale = scale;
        scale = this.myTransform.localScale;
        scale.z = this.myTransform.localScale.x;
        this.myTransform.localScale = scale;
    }
    public virtual void pulse()
    {
        this.myTransform.localScale = new UnityEngine.Vector3(1.4f, 1.4f, 1.4f);
    }
    public virtual void Main()
    {
    }
}
