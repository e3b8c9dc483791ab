/*
 * A triple-shot pickup whose expiry time Player reads through BasePowerup.
 */
using UnityEngine;

public class TripleShotPowerup : BasePowerup
{
}
