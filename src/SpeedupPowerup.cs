/*
 * A speed pickup that also reports a speed bonus for Player.
 */
using UnityEngine;

public class SpeedupPowerup : BasePowerup
{
    [SerializeField] private float speedIncreaseBy = 3f;

    public float GetSpeedIncrease()
    {
        return speedIncreaseBy;
    }
}
