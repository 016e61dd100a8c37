/*
 * Holds the project and component names typed into a save-calculation dialog and offers two
 * commands whose results tell the caller whether to save. Save always yields true and Cancel
 * always yields false. Neither command checks the names, so whoever observes the results decides
 * what to do with them.
 */
using ReactiveUI;
using System.Reactive;

namespace AlreLix.ViewModels
{
    public class SaveCalculationDialogWindowViewModel : ReactiveObject
    {

        #region ATTRIBUTES
        private string _projectName;
        private string _componentName;
        #endregion

        #region PROPERTIES
        public string ProjectName
        {
            get => _projectName;
            set => this.RaiseAndSetIfChanged(ref _projectName, value);
        }
        public string ComponentName
        {
            get => _componentName;
            set => this.RaiseAndSetIfChanged(ref _componentName, value);
        }
        #endregion

        #region COMMANDS
        public ReactiveCommand<Unit, bool> SaveCommand { get; }
        public ReactiveCommand<Unit, bool> CancelCommand { get; }
        #endregion

        public SaveCalculationDialogWindowViewModel()
        {
            SaveCommand = ReactiveCommand.Create<Unit, bool>(
                _ => true
            );

            CancelCommand = ReactiveCommand.Create<Unit, bool>(
                _ => false
            );
        }
    }
}
