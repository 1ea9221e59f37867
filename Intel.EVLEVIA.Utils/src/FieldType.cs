/*
 * The text fields whose length the screens limit, for ValidationUtils.GetMaxLengthOfField.
 */
namespace Intel.EVLEVIA.Utils
{
    public enum FieldType
    {
        ApplicationName,
        TaskNodeNameLen,
        DescriptionField,
        LinkTextField,
        LinkUriField,
        LaunchCommandField,
        LaunchCommandArgumentsField
    }
}
