using System.Runtime.InteropServices;

// The Registrator reads this id before it registers the assembly's COM classes.
[assembly: Guid("691becdc-e780-4feb-ad07-0db5f95e1841")]
