/*
 * Tests the Service spawn database against a temporary tab-separated file. Each test's constructor
 * clears the static state, writes a fixed sample and loads it, and Dispose deletes the file. Save
 * and Reload replay the editor's save path through the file, so every check reads data as it comes
 * back from disk.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace RSSpawnEditor
{
    // Service.LocationList is static, so every test stays in this one class and never runs in parallel.
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// Both Lumbridge blocks load into one location. The other non-spawn lines yield no spawns,
        /// so three spawns load with ids 0, 1 and 2 in file order: Man, Dark wizard, Cow.
        /// </summary>
        const String SpawnFile =
            "/// npc\tid \tspawnX\tspawnY\theight  walk    maxhit\tattack\tdefence\tdescription\n" +
            "//Lumbridge\n" +
            "spawn =\t1\t3222\t3218\t0\t1\t2\t3\t4\tMan\n" +
            "///\n" +
            "/* old spawns */\n" +
            "ab\n" +
            "//Varrock\n" +
            "spawn =\t2\t3200\t3400\t1\t0\t5\t6\t7\tDark wizard\n" +
            "//Lumbridge\n" +
            "spawn =\t3\t3230\t3231\t0\t1\t1\t1\t1\tCow\n";

        private String fileName = Path.GetTempFileName();

        public ServiceTests()
        {
            // Without clearing first, the previous test's locations would still sit in the static
            // list and this load would add to them.
            Service.ClearDatabase();
            File.WriteAllText(fileName, SpawnFile);
            Service.LoadDatabase(fileName);
        }

        public void Dispose()
        {
            File.Delete(fileName);
        }

        // The area step of MainWindow.SaveDB_Click, then its save and reload.
        private void Save(NPCSpawn npc, String area)
        {
            if (Service.FindLocation(area) != null)
            {
                // The spawn is removed by id before it is added, so it ends up in one place even
                // when it stays in the same area.
                Service.RemoveSpawnFromLocation(npc.id);
                Service.FindLocation(area).spawnList.Add(npc);
            }
            else
            {
                Service.RemoveSpawnFromLocation(npc.id);
                Location l = new Location();
                l.name = area;
                l.spawnList.Add(npc);
                Service.LocationList.Add(l);
            }
            Reload();
        }

        // The save and reload (LoadView) that ends SaveDB_Click and Delete in Window_KeyDown.
        private void Reload()
        {
            // Ids are assigned again on load from file order, so a saved spawn may come back with
            // a different id.
            Service.SaveDatabase(fileName);
            Service.ClearDatabase();
            Service.LoadDatabase(fileName);
        }

        private NPCSpawn[] Spawns()
        {
            return Service.LocationList.SelectMany(l => l.spawnList).ToArray();
        }

        [Fact]
        public void LoadReadsAreasSpawnsAndIdsInFileOrder()
        {
            Assert.Equal(new[] { "Lumbridge", "Varrock" }, Service.LocationList.Select(l => l.name));
            Assert.Equal(new[] { 0, 2 }, Service.LocationList[0].spawnList.Select(n => n.id));
            Assert.Equal(new[] { 1, 3 }, Service.LocationList[0].spawnList.Select(n => n.npcId));
            NPCSpawn npc = Service.LocationList[1].spawnList.Single();
            Assert.Equal(new object[] { 1, 2, 3200, 3400, 1, 0, 5, 6, 7, "Dark wizard" },
                new object[] { npc.id, npc.npcId, npc.x, npc.y, npc.z, npc.walk, npc.maxhit, npc.attack, npc.defence, npc.name });
        }

        [Fact]
        public void ViewFindsSpawnAndItsArea()
        {
            Assert.Equal(3, Service.FindSpawn(2).npcId);
            Assert.Equal("Varrock", Service.GetLocationOfSpawn(1).name);
        }

        [Theory]
        [InlineData("Varrock")]
        [InlineData("Falador")]
        public void SaveMovesEditedSpawnOnce(String area)
        {
            NPCSpawn npc = Service.FindSpawn(0);
            npc.npcId = 9;
            npc.name = "Guard";
            Save(npc, area);

            // The edited spawn is found by npcId because its id can change. For "Falador", the new
            // area is appended last, so Cow becomes 0, Dark wizard 1 and Guard 2.
            NPCSpawn saved = Spawns().Single(n => n.npcId == 9);
            Assert.Equal("Guard", saved.name);
            Assert.Equal(area, Service.GetLocationOfSpawn(saved.id).name);
            Assert.Equal(3, Spawns().Length);
        }

        [Fact]
        public void CreateAddsSpawnWithUnusedId()
        {
            NPCSpawn npc = new NPCSpawn();
            npc.id = Service.GetNewSpawnId();
            Assert.Null(Service.FindSpawn(npc.id));
            npc.npcId = 50;
            npc.name = "Rat";
            Save(npc, "Varrock");

            // Rat is appended after Dark wizard in Varrock, and Lumbridge's spawns come first.
            Assert.Equal(new[] { 1, 3, 2, 50 }, Spawns().Select(n => n.npcId));
        }

        [Fact]
        public void DeleteRemovesOnlyThatSpawn()
        {
            Service.RemoveSpawnFromLocation(Service.FindSpawn(1).id);
            Reload();

            // Deleting id 1, the Dark wizard, leaves Man and Cow.
            Assert.Equal(new[] { 1, 3 }, Spawns().Select(n => n.npcId));
        }

        [Fact]
        public void LoadRejectsRunOfSeparators()
        {
            Service.ClearDatabase();
            // Two tabs in a row leave an empty field where the npc id belongs.
            File.WriteAllText(fileName, "//Lumbridge\nspawn =\t\t1\t3222\t3218\t0\t1\t2\t3\t4\tMan\n");
            Assert.Throws<FormatException>(() => Service.LoadDatabase(fileName));
        }
    }
}
