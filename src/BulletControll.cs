/*
 * Thrown projectile: NativeFire arms it with a velocity, and Update moves it under the down vector
 * plus a growing horizontal brake. On its first collision it spawns a crash effect, damages nearby
 * players other than the thrower, plays a random clip and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletControll : BaseObject {

	public Transform body;
	public WeaponType TYPE;
	public Vector3 down = Vector3.down;
	public Vector3 cVelocity;
	public Vector3 ABS_ValRotation;
	public float areaDamage = 1;

	private Vector3 rotater = new Vector3(20, 20, 20);
	private float timeBreake;
	private WeaponItem fi;
	private bool active = false;
	public ushort currentID;


	/// <summary>
	/// Speed along the aim line is the weapon's kVelocity, and y gains flight time t times the
	/// square root of down's length; e.g. a target 10 away with kVelocity 5 gives t = 2, so with
	/// down of length 1 y grows by 2.
	/// </summary>
	public Vector3 CalculateVelocity(Vector3 toVector)
    {


        fi = WeaponsAsset.Collection[(int)TYPE];
        Vector3 newVolosity = (toVector - transform.position).normalized * fi.kVelocity;
        float t = Vector3.Distance(toVector, transform.position) / Mathf.Abs(newVolosity.magnitude);
        newVolosity.y += t * (Mathf.Sqrt(down.magnitude));
        return newVolosity;
    }
    public void NativeFire(Vector3 toVector)
    {
        if (fi == null)
            fi = WeaponsAsset.Collection[(int)TYPE];

        body.localPosition = Vector3.zero;
        GetComponent<Rigidbody>().isKinematic = false;
        cVelocity = toVector;
		rotater = new Vector3(Random.Range(-ABS_ValRotation.x, ABS_ValRotation.x), 
			Random.Range(-ABS_ValRotation.y, ABS_ValRotation.y), Random.Range(-ABS_ValRotation.z, ABS_ValRotation.z));
        active = true;
    }

    public Vector3 Velocity
    {
        get { return cVelocity; }
    }
    public Vector3 Position
    {
        get { return transform.position; }
    }



    private void Update()
    {
        if (!active)
            return;

        if ( timeBreake < 1 )
            timeBreake += SpeedToTime;

        Vector3 Horizont = cVelocity.normalized;
        Horizont.y = 0;
        // Acceleration stops once vertical speed reaches down.y, so the brake stops with it.
        if ( cVelocity.y > down.y )
            cVelocity += (down - (Horizont * timeBreake * timeBreake)) * SpeedToTime;

        transform.position += cVelocity * SpeedToTime;
        transform.Rotate(rotater * SpeedToTime);
    }

    private void OnCollisionEnter(Collision obj)
    {
        if (!active)
            return;

        GameObject enabl = Instantiate(fi.ParticCrach);
        enabl.transform.position = transform.position;
        
		if(areaDamage > 0 && obj.gameObject.tag == "Untagged")
		{
			List<PlayerController> players = PlayerManager.GET_PLAYERS_LIST;

			for (int i = 0; i < players.Count; i++)
			{
				if (currentID != players[i].ID)
				{
					float dist = Vector3.Distance(players[i].car.position, transform.position);
					if(dist < areaDamage)
					{
						// Falloff is 1 at impact and 0 at the radius; e.g. areaDamage 2 and
						// distance 0.5 give 0.75.
						dist = Mathf.Clamp01(1-(dist/areaDamage));
						players[i].GetHUD.Damage(this, dist);
                    }
				}
			}

			
		}

		AudioSource aS = enabl.GetComponent<AudioSource>();
        aS.clip = WeaponsAsset.GetRandAudioClip;
        aS.Play();
        Destroy(gameObject);
        Destroy(enabl, 2);
    }
}
