/*
 * Holds one light ray's transform and its animation values (phase, speed, vertical scale and x
 * offset), set once in the constructor and read back through getters by whatever animates the
 * rays.
 */
using UnityEngine;

[System.Serializable]
class LightRay {
    private Transform lightTransform;
    private float lightPhase;
    private float lightSpeed;
    private float scaleY;
    private float dx;
    public LightRay(Transform lightTransform, float lightPhase, float lightSpeed, float scaleY, float dx) {
        this.lightTransform = lightTransform;
        this.lightPhase = lightPhase;
        this.lightSpeed = lightSpeed;
        this.scaleY = scaleY;
        this.dx = dx;
    }
    virtual public Transform getTransform() {
        return this.lightTransform;
    }
    virtual public float getPhase() {
        return this.lightPhase;
    }
    virtual public float getSpeed() {
        return this.lightSpeed;
    }
    virtual public float getScaleY() {
        return this.scaleY;
    }
    virtual public float getDx() {
        return this.dx;
    }
}
