/*
 * A named group of spawns, kept in their file order.
 */
using System.Collections.Generic;

namespace RSSpawnEditor
{
    class Location
    {
        public string name;
        public List<NPCSpawn> spawnList = new List<NPCSpawn>();
    }
}
