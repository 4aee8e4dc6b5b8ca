// Parallel WinForms tests crash the Mono test host now and then
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
