/*
 * Asks for a spawn file at startup, lists each spawn as "npcId - name" with a trailing row for
 * creating one, and edits the selected spawn through a form of text fields. Each row's Tag holds
 * the spawn id as text, or "new" for the trailing row, and handlers turn it back into a spawn
 * through Service. Selecting a row fills the form and sets newspawn, which saving reads. Saving
 * and deleting both rewrite the whole file and then reload it from disk, rebuilding the list.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RSSpawnEditor
{
     /// <summary>
     /// Interaction logic for MainWindow.xaml
     /// </summary>
     public partial class MainWindow : Window
     {
          /// <summary>
          /// Path picked in Setup; every save and reload uses this same file.
          /// </summary>
          private String fileName = String.Empty;
          /// <summary>
          /// True while the [Create New Spawn] row is selected, so saving builds a fresh spawn
          /// instead of editing a stored one.
          /// </summary>
          private bool newspawn = false;

          public MainWindow()
          {
               InitializeComponent();
               Setup();
          }

          public void Setup()
          {
               OpenFileDialog fileDialog = new OpenFileDialog();
               fileDialog.Title = "Choose the spawn file";
               fileDialog.Multiselect = false;
               // There is nothing to edit without a file, so cancelling the dialog ends the program.
               if (fileDialog.ShowDialog() != true)
               {
                    Application.Current.Shutdown();
                    // Shutdown does not stop this method, so returning here keeps an empty path
                    // from reaching LoadDatabase.
                    return;
               }
               this.fileName = fileDialog.FileName;

               // LocationList is still empty here, so the appending load gives one copy of each
               // spawn; later reloads go through LoadView, which clears first.
               Service.LoadDatabase(this.fileName);

               foreach (Location l in Service.LocationList)
               {
                    foreach (NPCSpawn npc in l.spawnList)
                    {
                         ListViewItem lvi = new ListViewItem();
                         lvi.Content = npc.npcId + " - " + npc.name;
                         // The handlers parse this text back with Int32.Parse and pass it to
                         // FindSpawn.
                         lvi.Tag = npc.id.ToString();
                         SpawnList.Items.Add(lvi);
                    }
               }

               ListViewItem newSpawnItem = new ListViewItem();
               newSpawnItem.Content = "[Create New Spawn]";
               // "new" cannot parse as a number, so the selection, reset and delete handlers test
               // for it first; saving relies on newspawn instead.
               newSpawnItem.Tag = "new";
               SpawnList.Items.Add(newSpawnItem);
               SpawnList.SelectedIndex = 0;
          }

          void NpcList_SelectionChanged(object sender, SelectionChangedEventArgs e)
          {
               // SelectedItem is null after LoadView clears the list, so that case does nothing.
               ListViewItem lvi = (SpawnList.SelectedItem as ListViewItem);

               if(lvi != null)
               {
                    if(lvi.Tag.ToString() == "new")
                    {
                         // Blanking the form and setting the flag makes the next save add a spawn
                         // rather than overwrite one.
                         this.newspawn = true;
                        Npc_Name.Text = "";
                        Id.Text = "";
                        Walk.Text = "";
                        X.Text = "";
                        Y.Text = "";
                        Z.Text = "";
                        MaxHit.Text = "";
                        Attack.Text = "";
                        Defence.Text = "";
                         Location.Text = "";
                    }
                    else
                    {
                         this.newspawn = false;
                         // The tag resolves to the stored object, so the form shows the in-memory
                         // values, which match the file after each save and reload.
                         NPCSpawn npc = Service.FindSpawn(Int32.Parse(lvi.Tag.ToString()));
                         Npc_Name.Text = npc.name;
                         Id.Text = npc.npcId.ToString();
                         Walk.Text = npc.walk.ToString();
                         X.Text = npc.x.ToString();
                         Y.Text = npc.y.ToString();
                         Z.Text = npc.z.ToString();
                         MaxHit.Text = npc.maxhit.ToString();
                         Attack.Text = npc.attack.ToString();
                         Defence.Text = npc.defence.ToString();
                         Location.Text = Service.GetLocationOfSpawn(npc.id).name;
                    }
               }
          }

          private void SaveDB_Click(object sender, RoutedEventArgs e)
          {
               ListViewItem lvi = (SpawnList.SelectedItem as ListViewItem);
               // LoadView leaves no row selected, so a row must be chosen again before the next save.
               if (lvi == null)
                    return;
               // Every number is checked before any field is set, so a bad entry changes nothing. A
               // blank area would be written as a header too short to load.
               if (Location.Text == "" || !new String[] { Id.Text, Walk.Text, X.Text, Y.Text, Z.Text, MaxHit.Text, Attack.Text, Defence.Text }.All(t => Int32.TryParse(t, out _)))
               {
                    MessageBox.Show("Fill in Location, and a whole number in every field but Name.");
                    return;
               }
               // For an edited spawn this object is swapped for the stored one, so the assignments
               // below change it in place; a new spawn stays outside every location until added
               // below.
               NPCSpawn npc = new NPCSpawn();
               if (this.newspawn)
               {
                    // Example: with 4 spawns held this is 5, and the reload after saving renumbers
                    // every spawn by file order anyway.
                    npc.id = Service.GetNewSpawnId();                    
               }
               else
               {
                    npc = Service.FindSpawn(Int32.Parse(lvi.Tag.ToString()));
               }
               npc.name = Npc_Name.Text;
               npc.npcId = Int32.Parse(Id.Text);
               npc.walk = Int32.Parse(Walk.Text);
               npc.x = Int32.Parse(X.Text);
               npc.y = Int32.Parse(Y.Text);
               npc.z = Int32.Parse(Z.Text);
               npc.maxhit = Int32.Parse(MaxHit.Text);
               npc.attack = Int32.Parse(Attack.Text);
               npc.defence = Int32.Parse(Defence.Text);

               // Removing by id first takes an edited spawn out of its current location, so
               // changing Location moves it instead of listing it twice; it is then appended at
               // the end of the target location.
               if (Service.FindLocation(Location.Text) != null)
               {
                    Service.RemoveSpawnFromLocation(npc.id);
                    Service.FindLocation(Location.Text).spawnList.Add(npc);
               }
               else
               {
                    Service.RemoveSpawnFromLocation(npc.id);
                    // An unknown area name becomes a location at the end of the list, so it is
                    // written last in the file.
                    Location l = new Location();
                    l.name = Location.Text;
                    l.spawnList.Add(npc);
                    Service.LocationList.Add(l);
               }

               // Writing then reloading renumbers ids in file order, so a moved spawn can get a
               // new id and the row tags must be rebuilt.
               Service.SaveDatabase(fileName);
               LoadView();
          }

          private void Reset_Click(object sender, RoutedEventArgs e)
          {
               ListViewItem lvi = (SpawnList.SelectedItem as ListViewItem);
               // Reset copies the stored spawn back over any form edits; the new-spawn row has
               // nothing stored.
               if (lvi == null || lvi.Tag.ToString() == "new")
                    return;
               NPCSpawn npc = Service.FindSpawn(Int32.Parse(lvi.Tag.ToString()));
               Npc_Name.Text = npc.name;
               Id.Text = npc.npcId.ToString();
               Walk.Text = npc.walk.ToString();
               X.Text = npc.x.ToString();
               Y.Text = npc.y.ToString();
               Z.Text = npc.z.ToString();
               MaxHit.Text = npc.maxhit.ToString();
               Attack.Text = npc.attack.ToString();
               Defence.Text = npc.defence.ToString();
               Location.Text = Service.GetLocationOfSpawn(npc.id).name;
          }

          private void Search_Click(object sender, RoutedEventArgs e)
          {
               // Scanning runs below the current row, then wraps from the top to just before it,
               // so repeated clicks step through matches. Example: 6 rows with row 2 selected
               // checks 3 to 5, then 0 and 1; with no selection (-1) the first loop covers every
               // row.
               for(int i = SpawnList.SelectedIndex + 1; i < SpawnList.Items.Count; i++)
               {
                    ListViewItem lvi = (SpawnList.Items[i] as ListViewItem);
                    // This is a case-sensitive substring test on the shown text, so npc ids and
                    // names both match, as can the [Create New Spawn] row; empty search text
                    // matches the next row.
                    if(lvi.Content.ToString().Contains(Search.Text))
                    {
                         SpawnList.SelectedIndex = i;
                         SpawnList.ScrollIntoView(lvi);
                         return;
                    }
               }
               for(int i = 0; i < SpawnList.SelectedIndex; i++)
               {
                    ListViewItem lvi = (SpawnList.Items[i] as ListViewItem);
                    if(lvi.Content.ToString().Contains(Search.Text))
                    {
                         SpawnList.SelectedIndex = i;
                         SpawnList.ScrollIntoView(lvi);
                         return;
                    }
               }
          }

          private void Window_KeyDown(object sender, KeyEventArgs e)
          {
               if (Search.IsFocused && e.Key == Key.Return)
               {
                    Search_Click(sender, e);
               }

               if(e.Key == Key.Delete)
               {
                    ListViewItem lvi = (SpawnList.SelectedItem as ListViewItem);
                    if (lvi == null || lvi.Tag.ToString() == "new")
                         return;
                    Service.RemoveSpawnFromLocation(Service.FindSpawn(Int32.Parse(lvi.Tag.ToString())).id);
                    SpawnList.SelectedIndex = SpawnList.SelectedIndex - 1;
                    SpawnList.Items.Remove(lvi);
                    // As with saving, the file is rewritten and reloaded, which renumbers the
                    // remaining spawn ids.
                    Service.SaveDatabase(fileName);
                    LoadView();
               }
          }

          private void LoadView()
          {
               // LoadDatabase appends to LocationList, so without clearing first every spawn would
               // appear twice.
               Service.ClearDatabase();
               SpawnList.Items.Clear();
               Service.LoadDatabase(this.fileName);

               foreach (Location l in Service.LocationList)
               {
                    foreach (NPCSpawn npc in l.spawnList)
                    {
                         ListViewItem lvi = new ListViewItem();
                         lvi.Content = npc.npcId + " - " + npc.name;
                         lvi.Tag = npc.id.ToString();
                         SpawnList.Items.Add(lvi);
                    }
               }

               ListViewItem newSpawnItem = new ListViewItem();
               newSpawnItem.Content = "[Create New Spawn]";
               newSpawnItem.Tag = "new";
               SpawnList.Items.Add(newSpawnItem);
          }
     }
}
