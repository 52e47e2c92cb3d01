<%@ Application Codebehind="Global.asax.cs" Inherits="MireTec.MvcApplication" Language="C#" %>
