/*
 * Implements the MEF-exported IEnergySaverService. Load builds the UI model by merging the
 * defaults file (EnergySaverUiData) with the tasks and configuration status read through
 * EnergySaverImpl. Save sends to WMI only those items that differ from the tasks currently stored
 * there. The number and order of items always follow the defaults file's DataItems.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Intel.EVLEVIA.EnergySaver.Common
{
    [Export(typeof(IEnergySaverService))]
    internal class EnergySaverService : IEnergySaverService
    {
        public EnergySaverConfiguration Load()
        {
            return Load(false);
        }

        public EnergySaverConfiguration LoadDefaults()
        {
            return Load(true);
        }

        /// <summary>
        /// Each item has three possible sources. With onlyDefaults it comes from the defaults file.
        /// When the status is NotConfigured it is an empty day. Otherwise it is the matching WMI
        /// task.
        /// </summary>
        public EnergySaverConfiguration Load(bool onlyDefaults)
        {
            var configuration = new EnergySaverConfiguration();

            // The defaults list drives the loop, so any WMI task for a day missing from the
            // defaults never reaches the model.
            var defaults = EnergySaverUiData.Load();      
            List<EnergySaverConfigurationItem> items = new List<EnergySaverConfigurationItem>();
            EnergySaverImpl energySaverImpl = new EnergySaverImpl();
            var tasks = energySaverImpl.Tasks();
           // The status is read once and used both for IsConfigured and for choosing the branch
           // for every day.
           ConfigurationStatus configurationStatus = energySaverImpl.GetConfigurationStatus();
            configuration.IsConfigured = configurationStatus == ConfigurationStatus.Configured;
            foreach (var defaultDataItem in defaults.DataItems)
            {
                EnergySaverConfigurationItem item = new EnergySaverConfigurationItem();
                // Picks the first WMI task for this day and ignores any later duplicates. The
                // result is null when there is none.
                EnergySaverConfigurationItem task = tasks.Where(i => i.DayOfWeek == defaultDataItem.DayOfWeek).FirstOrDefault();
                
                if (onlyDefaults)
                {
                    item.DayOfWeek = defaultDataItem.DayOfWeek;
                    item.IsSelected = defaultDataItem.IsSelected;
                    // This uses the same minute conversion as EnergySaverImpl.Tasks: 1320 becomes
                    // 22:00 today, and a negative value becomes null.
                    item.SleepTime = defaultDataItem.SleepTimeOfDayInMinutes < 0 ? default(DateTime?) : DateTime.Now.Date.AddMinutes(defaultDataItem.SleepTimeOfDayInMinutes);
                    item.WakeTime = defaultDataItem.WakeTimeOfDayInMinutes < 0 ? default(DateTime?) : DateTime.Now.Date.AddMinutes(defaultDataItem.WakeTimeOfDayInMinutes);  
                }
                else if (configurationStatus == ConfigurationStatus.NotConfigured)
                {
                    // When not configured, every day is unselected with no times, even if WMI
                    // returned tasks.
                    item.DayOfWeek = defaultDataItem.DayOfWeek;
                    item.IsSelected = false;
                    item.SleepTime = default(DateTime?);
                    item.WakeTime = default(DateTime?);                    
                }
                else
                {
                    if (task != null)
                    {
                        // Any status other than NotConfigured lands here, and the stored task is
                        // copied as is.
                        item.DayOfWeek = task.DayOfWeek;
                        item.IsSelected = task.IsSelected;
                        item.SleepTime = task.SleepTime;
                        item.WakeTime = task.WakeTime;
                    }
                    else
                    {
                        // With no stored task, the day stays unselected with null times, which are
                        // the property defaults.
                        item.DayOfWeek = defaultDataItem.DayOfWeek;
                    }
                }

                items.Add(item);
            }
            configuration.Items = items;
            // The minute step always comes from the defaults file, whichever branch was taken.
            configuration.TimeOfDayMinuteIncrements = defaults.TimeOfDayMinuteIncrements;

            return configuration;
        }

        /// <summary>
        /// Used by Except in Save. Two items that are both unselected and on the same day count as
        /// equal whatever their times are. Otherwise all four properties must match.
        /// </summary>
        internal class EnergySaverConfigurationItemFullComparer : IEqualityComparer<EnergySaverConfigurationItem>
        {
            public bool Equals(EnergySaverConfigurationItem x, EnergySaverConfigurationItem y)
            {
                //Unselected tasks of the same day are considered equal.
                if (!Object.ReferenceEquals(x, null) && !Object.ReferenceEquals(y, null) && !x.IsSelected && !y.IsSelected && x.DayOfWeek.Equals(y.DayOfWeek))
                    return true;

                //Check whether the compared objects reference the same data.
                if (Object.ReferenceEquals(x, y)) return true;

                //Check whether any of the compared objects is null.
                if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                    return false;

                //Check whether the properties are equal.
                return x.IsSelected.Equals(y.IsSelected) && x.DayOfWeek.Equals(y.DayOfWeek) && x.SleepTime.Equals(y.SleepTime) && x.WakeTime.Equals(y.WakeTime);
            }

            // If Equals() returns true for a pair of objects 
            // then GetHashCode() must return the same value for these objects.

            public int GetHashCode(EnergySaverConfigurationItem obj)
            {
                //Get hash code for the DayOfWeek field.
                int hashDayOfWeek = obj.DayOfWeek.GetHashCode();
                // Every pair that Equals accepts has the same DayOfWeek, so hashing on the day
                // alone keeps the two methods consistent.
                return hashDayOfWeek;
            }
        }

        public void Save(EnergySaverConfiguration configuration)
        {
            EnergySaverImpl energySaverImpl = new EnergySaverImpl();
            var currtasks = energySaverImpl.Tasks();
            // Except yields distinct new items with no match among the current tasks. If Monday is
            // selected 08:00–22:00 on both sides, it is skipped. If Tuesday is unselected on both
            // sides with different times, it is also skipped. The query stays lazy until
            // ScheduleTasks enumerates it.
            IEnumerable<EnergySaverConfigurationItem> itemsToSaved = configuration.Items.Except(currtasks, new EnergySaverConfigurationItemFullComparer());
            EnergySaverImpl.ScheduleTasks(itemsToSaved);
        }
    }
}
