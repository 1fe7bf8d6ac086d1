/*
 * Data for one hit: damage amount, killer id, weapon type and team.
 */
using UnityEngine;

public class DamageMessage {

    public short damage;
    public int id_killer;
    public short weaponType;
    public int team;
}
