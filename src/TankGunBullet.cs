/*
 * Moves straight toward bulletDestPos at 35 units per second and despawns on arrival; a zero
 * destination leaves it idle.
 */
using UnityEngine;

public class TankGunBullet : TankBullet
{
	public Vector3 bulletDestPos = Vector3.zero;
	private float bulletSpeed = 35f;

	void Update()
	{
		if (bulletDestPos != Vector3.zero)
		{
			transform.position = Vector3.MoveTowards(transform.position, bulletDestPos, bulletSpeed * Time.deltaTime);

			if (transform.position == bulletDestPos)
			{
				DespawnSelf();
			}
		}
	}
}
