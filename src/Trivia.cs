/*
 * Loads three text resources when TriviaData is constructed: songs by year (artist and title),
 * baby names by year (girl and boy), and lines of Vogon poetry handed out one at a time. The song
 * and name texts share a layout. A line with a single tab-separated field starts a year, and lines
 * with three fields add one entry to that year.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace MINELIX.LanguageArts
{
    internal class TriviaData
    {
        internal TriviaData()
        {
            BabyNames       = new Dictionary<int, BabyNameTrivia>();
            Songs           = new Dictionary<int, BillboardTrivia>();
            VogonPoetry     = new List<string>();

            ReadBabyNames();
            ReadSongs();
            ReadVogonPoetry();
        }

        internal Dictionary<int, BabyNameTrivia>    BabyNames   { get; private set; }
        internal Dictionary<int, BillboardTrivia>   Songs       { get; private set; }
        internal List<string>                       VogonPoetry { get; private set; }
        internal int                                VogonPoetryIndex { get; private set; }

        internal string GetNextVogonPoetryLine()
        {
            // VogonPoetryIndex only moves forward and is never reset. Once every line has been
            // returned, each later call gets this fixed reply.
            if (VogonPoetryIndex >= VogonPoetry.Count)
                return "I'm afraid I've already told you all the Vogon poetry that I know.";

            return VogonPoetry[VogonPoetryIndex++];
        }

        private void ReadSongs()
        {
            string songText = GameControllerScript.GetInstance().ReadResourcesTextFile("Billboard");
            using (StringReader sr = new StringReader(songText))
            {
                string line;
                int currentYear                 = 0;
                BillboardTrivia yearlySongData  = null;

                while ((line = sr.ReadLine()) != null)
                {
                    // A one-field line is a year header and is read with int.Parse, which throws
                    // on text that is not an integer. A header for a year already seen replaces
                    // that year's entry. A three-field line adds its second and third fields to
                    // the current year and ignores the first. Lines with any other number of
                    // fields are skipped.
                    var parts = line.Split('\t');

                    if (parts.Length == 1)
                    {
                        currentYear     = int.Parse(parts[0]);
                        yearlySongData  = new BillboardTrivia(currentYear);
                        Songs[currentYear] = yearlySongData;
                    }
                    else if (parts.Length == 3)
                    {
                        // Artists and Titles grow together, so an artist and its title share an
                        // index.
                        yearlySongData.Artists.Add(parts[1]);
                        yearlySongData.Titles.Add(parts[2]);
                    }
                }
            }
        }

        private void ReadBabyNames()
        {
            string babyNameText = GameControllerScript.GetInstance().ReadResourcesTextFile("BabyNames");
            using (StringReader sr = new StringReader(babyNameText))
            {
                string line;
                int currentYear                         = 0;
                BabyNameTrivia yearlyBabyNameData       = null;

                while ((line = sr.ReadLine()) != null)
                {
                    var parts = line.Split('\t');
                    
                    if (parts.Length == 1)
                    {
                        currentYear                     = int.Parse(parts[0]);
                        yearlyBabyNameData              = new BabyNameTrivia(currentYear);
                        BabyNames[currentYear]          = yearlyBabyNameData;
                    }
                    else if (parts.Length == 3)
                    {
                        // The girl name comes from field 1 and the boy name from field 2, keeping
                        // both lists aligned by index.
                        yearlyBabyNameData.GirlNames.Add(parts[1]);
                        yearlyBabyNameData.BoyNames.Add(parts[2]);
                    }
                }
            }
        }

        private void ReadVogonPoetry()
        {
            string vogonPoetryText = GameControllerScript.GetInstance().ReadResourcesTextFile("VogonPoetry");
            using (StringReader sr = new StringReader(vogonPoetryText))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // Every line is kept in order, blank ones included.
                    VogonPoetry.Add(line);
                }
            }
        }
    }

    internal class BillboardTrivia
    {
        internal BillboardTrivia(int year)
        {
            Year    = year;
            Artists = new List<string>();
            Titles  = new List<string>();
        }

        internal int Year { get; set; }
        internal List<string> Artists { get; set; }
        internal List<string> Titles { get; set; }
    }

    internal class BabyNameTrivia
    {
        internal BabyNameTrivia(int year)
        {
            Year        = year;
            BoyNames    = new List<string>();
            GirlNames   = new List<string>();
        }

        internal int Year { get; set; }
        internal List<string> BoyNames { get; private set; }
        internal List<string> GirlNames { get; private set; }
    }
}
