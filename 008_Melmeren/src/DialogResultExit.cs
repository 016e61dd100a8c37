// DialogResultExit: the DialogResult that a third ("exit") button of a question returns, e.g. Cancel.
global using DialogResultExit = System.Windows.Forms.DialogResult;
