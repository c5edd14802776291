/*
 * Fires a raycast shot along the object's forward axis, at most once per fireDelay seconds. A line
 * is drawn to the first hit within projectileRange, or to the range's end. A hit detonates any
 * RaycastProjectile on the line at the hit point, facing along the surface normal, and sends
 * ApplyDamage up the hit object's hierarchy.
 */
using UnityEngine;

public class LaserGun : MonoBehaviour {

	 
	public LineRenderer line;
	private float lastShot = 0;
	public int projectileRange = 50;
	public float fireDelay = 1;
	public int damage = 10;
	
	void Start () {
		// Setting lastShot back by fireDelay makes the check Time.time > 0, so the first shot is
		// not held back.
		lastShot = -fireDelay;
	}
	
	void Update () {
		
	}
	
	public void Fire()
	{
		if(Time.time > (fireDelay + lastShot))
		{
			LineRenderer instantiatedLine = Instantiate (line, transform.position, transform.rotation) as LineRenderer;
			Ray ray = new Ray (transform.position,transform.forward);
			
			instantiatedLine.SetPosition (0, ray.origin);
			
			
			RaycastHit hit = new RaycastHit ();
			if (Physics.Raycast (ray, out hit, projectileRange)) {
				instantiatedLine.SetPosition(1,hit.point);
				RaycastProjectile p = instantiatedLine.GetComponent<RaycastProjectile>();
				if(p!=null)
				{
					p.Detonate(hit.point,Quaternion.FromToRotation (Vector3.up, hit.normal));
				}
				hit.collider.SendMessageUpwards("ApplyDamage",damage,SendMessageOptions.DontRequireReceiver);
			} 
			else
			{
				instantiatedLine.SetPosition(1,ray.GetPoint (projectileRange));
			}
			lastShot = Time.time;
		}
	}
}
