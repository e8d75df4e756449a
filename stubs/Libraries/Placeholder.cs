namespace Microsoft.AppCenter { }
