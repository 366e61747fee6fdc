/*
 * One spawn: id numbers spawns in file order; the other fields hold one spawn line's columns.
 */
using System;

namespace RSSpawnEditor
{
     class NPCSpawn
     {
          public int id;
          public int npcId;
          public int x;
          public int y;
          public int z;
          public int walk;
          public int maxhit;
          public int attack;
          public int defence;
          public String name;
     }
}
