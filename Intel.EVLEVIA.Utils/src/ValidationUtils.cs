/*
 * Limits of what the screens accept from data files and registered applications: the longest text
 * of each field, and the largest image file. They are the limits the ISV SDK checks when an
 * application registers, so whatever it lets in also shows.
 */
using System.Collections.Generic;
using System.IO;

namespace Intel.EVLEVIA.Utils
{
    public static class ValidationUtils
    {
        private const int MaxImageSize = 5 * 1024 * 1024;

        private static readonly Dictionary<FieldType, int> MaxLengthOfField = new Dictionary<FieldType, int>
        {
            { FieldType.ApplicationName, 255 },
            { FieldType.TaskNodeNameLen, 150 },
            { FieldType.DescriptionField, 1500 },
            { FieldType.LinkTextField, 200 },
            { FieldType.LinkUriField, 200 },
            { FieldType.LaunchCommandField, 200 },
            { FieldType.LaunchCommandArgumentsField, 200 }
        };

        public static int GetMaxLengthOfField(FieldType field)
        {
            return MaxLengthOfField[field];
        }

        /// <summary>
        /// True when the image file exists and is no larger than 5 MB.
        /// </summary>
        public static bool ValidateMaxImageSize(string imagePath)
        {
            var image = new FileInfo(imagePath);
            return image.Exists && image.Length <= MaxImageSize;
        }
    }
}
