/*
 * A shield pickup whose expiry time Player reads through BasePowerup.
 */
using UnityEngine;

public class ShieldPowerUp : BasePowerup
{
}
