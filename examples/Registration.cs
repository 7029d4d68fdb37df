// Identifies this machine on the registration server, as the README sets it up, and prints its
// row. Offline, no server is used and the hardware print stays in the local settings.
#:property Nullable=disable
#:property PublishAot=false
#:project ../WelriRa/WelriRa.csproj
using System;
using Tools;
using WelriRa;

if (Methods.IsOnline) RegistrationTables.Instance.Initialize();
SystemLib.Instance.Initialize();

RegistrationTableEntries.System ThisSystem = SystemLib.Instance.System;
Console.WriteLine("System    : " + ThisSystem.SystemID);
Console.WriteLine("Name      : " + ThisSystem.SystemName);
Console.WriteLine("Confirmed : " + SystemLib.Instance.Confirmed);
if (!Methods.IsOnline)
{
    Console.WriteLine("Offline; local print: " + string.Join(", ", IdLib.SystemID));
    return;
}

RegistrationTableEntries.User ThisUser = SystemLib.Instance.SystemUser;
Console.WriteLine("User      : " + ThisUser.UserName + ", " + ThisUser.UserCompany + ", " + ThisUser.UserEmail + ", " + ThisUser.UserPhone);
foreach (RegistrationTableEntries.Software Software in ThisSystem.GetSystemSoftware())
    Console.WriteLine("Software  : " + Software.SoftwareName + " " + Software.SoftwareState);
