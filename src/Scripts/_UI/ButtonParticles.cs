/*
 * Shows a particle system only while the pointer is over the object. On release it sets the
 * vertical velocity from the SpriteButton on the same object: 0.3 for pack 0 and −0.3 otherwise.
 */
using UnityEngine;

public class ButtonParticles : MonoBehaviour
{
    [SerializeField]
    ParticleSystem ps;

	// Use this for initialization
	void Start ()
	{
        ps.gameObject.SetActive(false);
    }

    public void OnMouseEnter()
    {
        ps.gameObject.SetActive(true);
    }
    public void OnMouseExit()
    {
        ps.gameObject.SetActive(false);
    }

    public void OnMouseUp()
    {
        // change particle system direction up <-> down
        ParticleSystem.VelocityOverLifetimeModule vol = ps.velocityOverLifetime;
        vol.y = GetComponent<SpriteButton>().NumPack == 0 ? 0.3f : -0.3f;
    }
}
