/*
 * Holds the spawn file in memory as a static list of locations, each with its spawns in file
 * order. LoadDatabase parses the text and appends to that list, so ClearDatabase must run before
 * loading again; SaveDatabase writes the list back over the file in the same layout. Spawn ids are
 * a counter given out during a load across all locations, and lookups scan the lists linearly,
 * returning null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RSSpawnEditor
{
    class Service
    {
        public static List<Location> LocationList = new List<Location>();

        public static void LoadDatabase(String FileName)
        {
            using (StreamReader sr = new StreamReader(FileName))
            {
                String line = sr.ReadLine();
                // Ids count spawn lines from 0 across the whole file, so they change whenever
                // lines are added, removed or moved and the file is reloaded.
                int id = 0;
                Location l = new Location();
                while (line != null)
                {
                    // Lines of two characters or fewer are skipped, so a heading "//" with no name
                    // never forms a location.
                    if (line != "" && line.Count() > 2)
                    {
                        // A line with "//" but no "///" names a location; every slash is removed,
                        // so "//Castle" becomes "Castle".
                        if (line.Contains("//") && !line.Contains("///"))
                        {
                            line = line.Replace("/", "");

                            // A repeated heading reuses the existing location, merging its spawns
                            // into the earlier one.
                            if(FindLocation(line) == null)
                            {
                                l = new Location();
                                l.name = line;
                                LocationList.Add(l);
                            }
                            else
                            {
                                l = FindLocation(line);
                            }
                        }
                        else if (!line.Contains("/*") && !line.Contains("///"))
                        {
                            // Split on spaces and tabs, a saved line gives "spawn", "=", then
                            // npcId, x, y, z, walk, maxhit, attack, defence and the name at
                            // indexes 2 to 10.
                            String[] fields = line.Split(new char[] { ' ', '\t' }, 11);
                            NPCSpawn npc = new NPCSpawn();
                            npc.id = id;
                            npc.npcId = int.Parse(fields[2]);
                            npc.x = int.Parse(fields[3]);
                            npc.y = int.Parse(fields[4]);
                            npc.z = int.Parse(fields[5]);
                            npc.walk = int.Parse(fields[6]);
                            npc.maxhit = int.Parse(fields[7]);
                            npc.attack = int.Parse(fields[8]);
                            npc.defence = int.Parse(fields[9]);
                            // The split stops at 11 fields, so index 10 holds the rest of the line,
                            // spaces included.
                            npc.name = fields[10];

                            l.spawnList.Add(npc);
                            id++;
                        }
                    }
                    line = sr.ReadLine();
                }
            }
        }

        public static void SaveDatabase(String FileName)
        {
            StreamWriter sw = new StreamWriter(FileName, false);
            // The header starts with "///", so the loader skips it.
            sw.WriteLine("/// npc\tid \tspawnX\tspawnY\theight  walk    maxhit\tattack\tdefence\tdescription");

            foreach (Location l in LocationList)
            {
                sw.WriteLine();
                sw.WriteLine("//" + l.name);
                foreach (NPCSpawn spawn in l.spawnList)
                {
                    // Columns follow the loader's field order, with the name last so it may
                    // contain spaces.
                    sw.WriteLine("spawn =\t" + spawn.npcId + "\t" + spawn.x + "\t" + spawn.y + "\t" + spawn.z + "\t" + spawn.walk + "\t" + spawn.maxhit + "\t" + spawn.attack + "\t" + spawn.defence + "\t" + spawn.name);
                }
            }

            sw.Close();
        }

        public static NPCSpawn FindSpawn(int id)
        {
            foreach(Location l in LocationList)
            {
                foreach(NPCSpawn npc in l.spawnList)
                {
                    if (npc.id == id)
                        return npc;
                }
            }
            return null;
        }

        public static Location FindLocation(String name)
        {
            foreach (Location l in LocationList)
            {
                if (l.name == name)
                    return l;
            }
            return null;
        }

        public static Location GetLocationOfSpawn(int id)
        {
            foreach (Location l in LocationList)
            {
                foreach (NPCSpawn npc in l.spawnList)
                {
                    if (npc.id == id)
                        return l;
                }
            }
            return null;
        }

        public static void RemoveSpawnFromLocation(int id)
        {
            NPCSpawn delSpawn = null;
            Location delLocation = null;
            foreach (Location l in LocationList)
            {
                foreach (NPCSpawn npc in l.spawnList)
                {
                    if(npc.id == id)
                    {
                        delLocation = l;
                        delSpawn = npc;
                    }
                }
            }

            // Removal waits until both loops end, because changing a List inside its foreach
            // throws; if several spawns share the id, the last found is removed, and with none
            // nothing changes.
            if(delLocation != null && delSpawn != null)
                delLocation.spawnList.Remove(delSpawn);
        }

        public static int GetNewSpawnId()
        {
            int count = 0;
            foreach (Location l in LocationList)
            {
                foreach (NPCSpawn npc in l.spawnList)
                {
                    count = count + 1;
                }
            }

            // Example: with 7 spawns held this returns 8.
            return count + 1;
        }

        public static void ClearDatabase()
        {
            foreach (Location l in LocationList)
            {
                l.spawnList.Clear();
            }

            LocationList.Clear();
        }
    }
}
