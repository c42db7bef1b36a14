namespace HGEngineeringTool.Model.Managers.LoggingCsvModels
{
    // Imported by ViewModel/Pages/ControllerMonitorTabPageVm.cs; no type of it is used.
}
