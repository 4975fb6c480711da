/*
 * The UI framework's namespaces that the controls use without naming them: Point (layout sizes and
 * map cells), Client.Utils.Helper and the Ngui.gui dialogs (CompactDialog...).
 */
global using Assets.Scripts.NGUIScripts.Helpers;
global using Client.Utils;
global using CompactDialog = Ngui.gui.CompactDialog;
