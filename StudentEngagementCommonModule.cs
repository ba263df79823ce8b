/*
 * An Installer subclass with no members, so it adds no bindings of its own.
 */
using Zenject;

public class StudentEngagementCommonModule : Installer
{
}
