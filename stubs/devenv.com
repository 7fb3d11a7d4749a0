#!/bin/sh
# Stand-in for Visual Studio 2010's devenv.com, not Visual Studio itself. It answers only
# /installvstemplates: it prints the switch, then the Type and Name from the .vstemplate in
# each template zip under the ProjectTemplates and ItemTemplates folders beside it.
[ "$1" = /installvstemplates ] || { echo "devenv.com stand-in: unsupported switch: $*" >&2; exit 1; }
echo "$1"
here=$(dirname "$0")
find "$here/ProjectTemplates" "$here/ItemTemplates" -name '*.zip' 2>/dev/null | sort | while read -r zip; do
  xml=$(unzip -p "$zip" '*.vstemplate' | tr -d '\r\n')
  type=$(echo "$xml" | sed -n 's/.*<VSTemplate[^>]* Type="\([^"]*\)".*/\1/p')
  name=$(echo "$xml" | sed -n 's/.*<Name>\([^<]*\)<\/Name>.*/\1/p')
  echo "$type $name"
done
